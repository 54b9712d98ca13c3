using System;
using ProtoBuf;
namespace GG_SystemMsg
{
    /// <summary>
    /// Carries no fields; the generic acknowledgement of a request, whose header holds the result.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_NormalResponse")]
    public class GG_NormalResponse : IExtensible
    {
        private IExtension extensionObject;


        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
