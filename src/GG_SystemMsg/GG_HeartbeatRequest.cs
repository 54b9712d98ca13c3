using System;
using ProtoBuf;
namespace GG_SystemMsg
{
    /// <summary>
    /// Empty heartbeat; the message type GG_HEARTBEAT_REQUEST is the signal.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_HeartbeatRequest")]
    public class GG_HeartbeatRequest : IExtensible
    {
        private IExtension extensionObject;


        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
