/*
 * Defines a protobuf-net message shaped like the trustee-off request: an optional user id and room
 * id, varint-encoded at tags 1 and 2 and left out when zero.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyTrusteeOnRequest")]
    public class GG_ApplyTrusteeOnRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "roomId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        /// <summary>
        /// Delegates to Extensible.GetExtensionObject, which creates the store only when
        /// createIfMissing is true and otherwise may return null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
