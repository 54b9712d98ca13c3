/*
 * Defines the protobuf-net contract for an outgoing gift request: the sender's id, the room id,
 * the list of receiver ids under tag 3, and the gift id. The int fields use varint encoding and
 * are not written when zero, so a receiver sees zero for any of them that was never set.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// The local player presents gift giftId to every player in acceptorId.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_ApplyPresentGiftRequest")]
    public class GG_ApplyPresentGiftRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private readonly List<int> _acceptorId = new List<int>();
        private int _giftId;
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
        /// acceptorId has no setter: callers add ids to the list the instance already owns, and
        /// deserialization appends to it. Without IsPacked each id goes out as its own tag-3 entry,
        /// duplicates included, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(3, Name = "acceptorId", DataFormat = DataFormat.TwosComplement)]
        public List<int> acceptorId
        {
            get { return _acceptorId; }
        }
        [ProtoMember(4, IsRequired = false, Name = "giftId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int giftId
        {
            get { return _giftId; }
            set { _giftId = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
