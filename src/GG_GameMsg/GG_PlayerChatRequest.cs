/*
 * Defines the protobuf-net contract for an incoming chat notice: the id of the user who spoke
 * under tag 1 and the chat bytes under tag 2. Unlike the outgoing chat request, it has no room id
 * or shortcut flag.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// Server notice of a chat line; chatContent is UTF-8 text.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_PlayerChatRequest")]
    public class GG_PlayerChatRequest : IExtensible
    {
        /// <summary>
        /// A zero id reads the same as an absent tag 1, since zero is the default and is not
        /// written.
        /// </summary>
        private int _chatUserId;
        private byte[] _chatContent;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "chatUserId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int chatUserId
        {
            get { return _chatUserId; }
            set { _chatUserId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "chatContent", DataFormat = DataFormat.Default)]
        public byte[] chatContent
        {
            get { return _chatContent; }
            set { _chatContent = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
