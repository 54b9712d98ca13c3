/*
 * Defines a protobuf-net message of three optional int fields: user id, room id and digType.
 * TwosComplement encodes each as a plain varint, so a negative value takes ten bytes on the wire,
 * and a zero is not written at all.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyDigCardRequest")]
    public class GG_ApplyDigCardRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private int _digType;
        /// <summary>
        /// Keeps fields whose tags this class does not declare, so they are carried over when a
        /// decoded message is encoded again.
        /// </summary>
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
        [ProtoMember(3, IsRequired = false, Name = "digType", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int digType
        {
            get { return _digType; }
            set { _digType = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
