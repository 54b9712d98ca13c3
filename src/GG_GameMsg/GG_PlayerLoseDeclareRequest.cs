/*
 * Defines a protobuf-net message holding a user id, a repeated card group list, an int score and a
 * long chip count at tags 1 to 4. The list is emitted as one entry per group, and the scalars are
 * omitted when zero.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerLoseDeclareRequest")]
    public class GG_PlayerLoseDeclareRequest : IExtensible
    {
        private int _userId;
        /// <summary>
        /// The property has no setter, so this list instance lives as long as the message and
        /// decoded groups are appended to it.
        /// </summary>
        private readonly List<PB_CardGroup> _cardGroup = new List<PB_CardGroup>();
        private int _score;
        /// <summary>
        /// A long, so chip totals larger than an int fit. It is encoded as a plain varint and
        /// skipped when 0.
        /// </summary>
        private long _chips;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, Name = "cardGroup", DataFormat = DataFormat.Default)]
        public List<PB_CardGroup> cardGroup
        {
            get { return _cardGroup; }
        }
            
        [ProtoMember(3, IsRequired = false, Name = "score", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = "chips", DataFormat = DataFormat.TwosComplement), DefaultValue(default(long))]
        public long chips
        {
            get { return _chips; }
            set { _chips = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
