using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_SystemMsg
{
    /// <summary>
    /// Heartbeat reply; interval is the heartbeat period in seconds the session uses from now on.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_HeartbeatResponse")]
    public class GG_HeartbeatResponse : IExtensible
    {
        private int _interval;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "interval", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
