using System;

namespace ObdaVel.Network
{
    public class ProtoAssemblyInfo
    {
        public System.Type RequestType;
        public System.Type ResponseType;

        public ProtoAssemblyInfo(System.Type reqType, System.Type respType)
        {
            RequestType = reqType;
            ResponseType = respType;
        }

        public static ProtoAssemblyInfo MakePair<T, V>()
        {
            System.Type reqType = typeof(T);
            System.Type respType = typeof(V);

            ProtoAssemblyInfo rtn = new ProtoAssemblyInfo(reqType,respType);
            return rtn;
        }

    }
}
