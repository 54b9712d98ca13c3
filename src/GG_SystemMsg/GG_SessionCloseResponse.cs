/*
 * Empty protobuf-net message; it encodes to nothing, and any fields a peer sends are kept by the
 * extension object.
 */
using System;
using ProtoBuf;
namespace GG_SystemMsg
{
    /// <summary>
    /// Carries no fields.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_SessionCloseResponse")]
    public class GG_SessionCloseResponse : IExtensible
    {
        private IExtension extensionObject;


        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
