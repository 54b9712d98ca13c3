/*
 * Defines a protobuf-net message with two optional int fields, user id at tag 1 and room id at tag
 * 2. Both are varint-encoded and skipped when zero.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyTrusteeOffRequest")]
    public class GG_ApplyTrusteeOffRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        /// <summary>
        /// Store for unknown tags, created lazily and returned through the explicit IExtensible
        /// implementation below.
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
