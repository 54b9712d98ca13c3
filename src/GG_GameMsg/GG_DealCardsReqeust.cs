/*
 * Defines a protobuf-net message for a deal: a dealer seat, a repeated card list, a repeated int
 * list, two counts and two single cards. The contract Name sets the schema message name
 * independently of the class name. Scalars at zero and null cards are not written. The two lists
 * are encoded one element per entry.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_DealCardsReqeust")]
    public class GG_DealCardsReqeust : IExtensible
    {
        private int _dealerSeat;
        /// <summary>
        /// Readonly list with no setter on the property. Decoded cards are added to this instance,
        /// so the list is empty rather than null when no cards arrive.
        /// </summary>
        private readonly List<GG_PokerCard> _handCard = new List<GG_PokerCard>();
        /// <summary>
        /// Repeated int field. Because IsPacked is not set, protobuf-net writes each element as its
        /// own varint entry under tag 3 rather than as one packed block.
        /// </summary>
        private readonly List<int> _dealCardsOrder = new List<int>();
        private int _dealCardCount;
        /// <summary>
        /// Null by default and skipped when encoding while null. A decoded message without tag 5
        /// leaves it null, as it does for firstPoolCard at tag 6.
        /// </summary>
        private GG_PokerCard _jokerCard;
        private GG_PokerCard _firstPoolCard;
        private int _bottomCardCount;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "dealerSeat", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int dealerSeat
        {
            get { return _dealerSeat; }
            set { _dealerSeat = value; }
        }
        [ProtoMember(2, Name = "handCard", DataFormat = DataFormat.Default)]
        public List<GG_PokerCard> handCard
        {
            get { return _handCard; }
        }
            
        [ProtoMember(3, Name = "dealCardsOrder", DataFormat = DataFormat.TwosComplement)]
        public List<int> dealCardsOrder
        {
            get { return _dealCardsOrder; }
        }
            
        [ProtoMember(4, IsRequired = false, Name = "dealCardCount", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int dealCardCount
        {
            get { return _dealCardCount; }
            set { _dealCardCount = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = "jokerCard", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard jokerCard
        {
            get { return _jokerCard; }
            set { _jokerCard = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = "firstPoolCard", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard firstPoolCard
        {
            get { return _firstPoolCard; }
            set { _firstPoolCard = value; }
        }
        [ProtoMember(7, IsRequired = false, Name = "bottomCardCount", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int bottomCardCount
        {
            get { return _bottomCardCount; }
            set { _bottomCardCount = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
