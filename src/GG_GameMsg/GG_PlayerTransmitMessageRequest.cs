/*
 * Defines the protobuf-net contract for a forwarded pass-through notice: the numeric kind under
 * tag 1 and the opaque byte payload under tag 2. It carries none of the sender, room or message
 * ids that the outgoing transmit request has.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// Server notice carrying a forwarded pass-through message.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_PlayerTransmitMessageRequest")]
    public class GG_PlayerTransmitMessageRequest : IExtensible
    {
        private int _transmitMsgType;
        private byte[] _transmitJsonData;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "transmitMsgType", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int transmitMsgType
        {
            get { return _transmitMsgType; }
            set { _transmitMsgType = value; }
        }
        /// <summary>
        /// This is null when tag 2 was absent and an empty array when tag 2 was sent with zero
        /// length, so callers should check for both before decoding.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "transmitJsonData", DataFormat = DataFormat.Default)]
        public byte[] transmitJsonData
        {
            get { return _transmitJsonData; }
            set { _transmitJsonData = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
