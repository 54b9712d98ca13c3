/*
 * Declares a protobuf-net reply with no fields. Any unknown tags received are held in its
 * extension object and re-emitted on encode.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerDeclareResponse")]
    public class GG_PlayerDeclareResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
