/*
 * Defines the protobuf-net contract for a request to pass opaque data through the server: the
 * sender's id, the room id, a numeric kind, a byte payload and a message id, under tags 1 to 5.
 * The serializer treats the payload only as bytes, so its structure is up to the sender and the
 * reader. Of these fields, only the kind and the payload have counterparts in the forwarded notice
 * GG_PlayerTransmitMessageRequest.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// Generic pass-through: the server forwards transmitJsonData to the room under transmitMsgType.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_ApplyTransmitMessageRequest")]
    public class GG_ApplyTransmitMessageRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private int _transmitMsgType;
        private byte[] _transmitJsonData;
        private int _transmitMsgId;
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
        [ProtoMember(3, IsRequired = false, Name = "transmitMsgType", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int transmitMsgType
        {
            get { return _transmitMsgType; }
            set { _transmitMsgType = value; }
        }
        /// <summary>
        /// A null payload is skipped entirely, while an empty array is written as a zero-length
        /// field.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = "transmitJsonData", DataFormat = DataFormat.Default)]
        public byte[] transmitJsonData
        {
            get { return _transmitJsonData; }
            set { _transmitJsonData = value; }
        }
        /// <summary>
        /// Like the other int fields, transmitMsgId is varint-encoded. A zero id is not written,
        /// and a negative id takes ten bytes because TwosComplement does not zigzag it.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = "transmitMsgId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int transmitMsgId
        {
            get { return _transmitMsgId; }
            set { _transmitMsgId = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
