/*
 * Defines the protobuf-net contract for an outgoing chat request: the sender's id, the room id,
 * the chat bytes and a shortcut flag under tags 1 to 4. The serializer reads and writes each tag
 * through the public property. Int fields are varint-encoded and not written when zero. Any
 * unknown tags received are kept in the extension object, so they survive a round trip.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// A chat line from the local player; IsShortcut is 1 for a preset phrase.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_ApplyChatRequest")]
    public class GG_ApplyChatRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private byte[] _chatContent;
        private int _IsShortcut;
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
        /// chatContent is written as length-prefixed raw bytes, so the text encoding is whatever
        /// the caller chose. A null array is left off the wire and reads back as null.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = "chatContent", DataFormat = DataFormat.Default)]
        public byte[] chatContent
        {
            get { return _chatContent; }
            set { _chatContent = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = "IsShortcut", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int IsShortcut
        {
            get { return _IsShortcut; }
            set { _IsShortcut = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
