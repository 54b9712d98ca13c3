/*
 * Defines the protobuf-net contract for an incoming gift notice: the giver's id, the receivers'
 * ids and the gift id under tags 1 to 3. It mirrors the outgoing gift request without the room id,
 * so its tags differ, with the receiver list at tag 2 instead of 3.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    /// <summary>
    /// Broadcast of a gift presented at the table: presenterId gave giftId to every player in
    /// acceptorId.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_PlayerPresentGiftRequest")]
    public class GG_PlayerPresentGiftRequest : IExtensible
    {
        private int _presenterId;
        private readonly List<int> _acceptorId = new List<int>();
        private int _giftId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "presenterId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int presenterId
        {
            get { return _presenterId; }
            set { _presenterId = value; }
        }
        /// <summary>
        /// This get-only list is filled by appending during deserialization. Each receiver arrives
        /// as a separate tag-2 entry, and an empty list means none were sent.
        /// </summary>
        [ProtoMember(2, Name = "acceptorId", DataFormat = DataFormat.TwosComplement)]
        public List<int> acceptorId
        {
            get { return _acceptorId; }
        }
        [ProtoMember(3, IsRequired = false, Name = "giftId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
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
