/*
 * Declares a field-less protobuf-net reply. The extension object is its only state and preserves
 * unknown fields from decoded data.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyDropResponse")]
    public class GG_ApplyDropResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
