/*
 * Defines the protobuf-net contract for an incoming prop notice: the thrower's id, the target's
 * id, and the prop name as raw bytes under tags 1 to 3. It matches the outgoing prop request minus
 * the room id, with the thrower at tag 1 in both and the target and name one tag lower.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// Broadcast of a prop thrown at the table: applyUserId threw propsName at acceptUserId.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_PlayerUsePropsRequest")]
    public class GG_PlayerUsePropsRequest : IExtensible
    {
        private int _applyUserId;
        private int _acceptUserId;
        private byte[] _propsName;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "applyUserId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int applyUserId
        {
            get { return _applyUserId; }
            set { _applyUserId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "acceptUserId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int acceptUserId
        {
            get { return _acceptUserId; }
            set { _acceptUserId = value; }
        }
        /// <summary>
        /// The name bytes are passed through unchanged, so decoding them needs the same text
        /// encoding the thrower used.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = "propsName", DataFormat = DataFormat.Default)]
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
