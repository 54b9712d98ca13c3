/*
 * Defines a protobuf-net message with a user id, a room id, one card and a repeated list of card
 * groups. Ids equal to 0 and a null card are left out of the encoded bytes. The list is written as
 * one entry per element under tag 4.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ApplyDeclareRequest")]
    public class GG_ApplyDeclareRequest : IExtensible
    {
        private int _userId;
        private int _roomId;
        private GG_PokerCard _declareCard;
        /// <summary>
        /// Readonly and created up front, which is why the cardGroup property has no setter.
        /// Protobuf-net fills it by adding decoded elements to this same instance, and an empty
        /// list writes nothing.
        /// </summary>
        private readonly List<PB_CardGroup> _cardGroup = new List<PB_CardGroup>();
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
        [ProtoMember(3, IsRequired = false, Name = "declareCard", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard declareCard
        {
            get { return _declareCard; }
            set { _declareCard = value; }
        }
        [ProtoMember(4, Name = "cardGroup", DataFormat = DataFormat.Default)]
        public List<PB_CardGroup> cardGroup
        {
            get { return _cardGroup; }
        }
            
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
