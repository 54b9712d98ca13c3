/*
 * Defines the protobuf-net contract for an outgoing prop request: the thrower's id, the room id,
 * the target user id, and the prop's name as raw bytes under tags 1 to 4. The ints are
 * varint-encoded and omitted when zero, so on the receiving side a target id of zero cannot be
 * told apart from an unset one.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// The local player throws a prop at acceptUserId; propsName is the prop's name in bytes.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_ApplyUsePropsRequest")]
    public class GG_ApplyUsePropsRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private int _acceptUserId;
        private byte[] _propsName;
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
        [ProtoMember(3, IsRequired = false, Name = "acceptUserId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int acceptUserId
        {
            get { return _acceptUserId; }
            set { _acceptUserId = value; }
        }
        /// <summary>
        /// propsName is bytes rather than a string, so the caller must encode the name, and the
        /// receiver must decode it, with the same text encoding; the serializer does no conversion.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = "propsName", DataFormat = DataFormat.Default)]
        public byte[] propsName
        {
            get { return _propsName; }
            set { _propsName = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
