/*
 * Declares a protobuf-net reply with no fields. Its extension object keeps any unrecognised tags
 * so a decode and re-encode loses nothing.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerTransmitMessageResponse")]
    public class GG_PlayerTransmitMessageResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
