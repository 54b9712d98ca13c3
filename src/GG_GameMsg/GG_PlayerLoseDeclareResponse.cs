/*
 * Declares an empty protobuf-net reply. It has no declared fields, only an extension store for
 * unknown ones read from the wire.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerLoseDeclareResponse")]
    public class GG_PlayerLoseDeclareResponse : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
