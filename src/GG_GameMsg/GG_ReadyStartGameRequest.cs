/*
 * Declares an empty protobuf-net request with no fields. Its extension object preserves any
 * unknown tags that arrive with it.
 */
using System;
using ProtoBuf;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ReadyStartGameRequest")]
    public class GG_ReadyStartGameRequest : IExtensible
    {
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
