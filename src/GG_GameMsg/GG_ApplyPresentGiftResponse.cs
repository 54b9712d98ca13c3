/*
 * Empty protobuf-net message that serializes to zero bytes; any fields a peer sends land in the
 * extension object and are written out again.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    /// <summary>
    /// Empty message with no fields.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_ApplyPresentGiftResponse")]
    public class GG_ApplyPresentGiftResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
