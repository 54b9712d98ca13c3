/*
 * Declares a protobuf-net reply with no declared fields. Its extension object keeps any unknown
 * tags read from the wire.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyTrusteeOnResponse")]
    public class GG_ApplyTrusteeOnResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
