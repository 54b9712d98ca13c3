/*
 * Empty protobuf-net message: it encodes to zero bytes, and unknown fields received stay in its
 * extension object.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    /// <summary>
    /// Carries no fields.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_PlayerChatResponse")]
    public class GG_PlayerChatResponse : IExtensible
    {
        private IExtension extensionObject;


        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
