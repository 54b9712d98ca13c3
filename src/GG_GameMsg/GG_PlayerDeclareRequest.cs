/*
 * Defines a protobuf-net message with a user id, a single card and a repeated card group list at
 * tags 1 to 3. Unlike GG_ApplyDeclareRequest it has no room id, so card and list sit one tag
 * lower.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerDeclareRequest")]
    public class GG_PlayerDeclareRequest : IExtensible
    {
        private int _userId;
        private GG_PokerCard _declareCard;
        /// <summary>
        /// Never null: it is created with the object and filled in place during decoding. An empty
        /// list contributes no bytes to the output.
        /// </summary>
        private readonly List<PB_CardGroup> _cardGroup = new List<PB_CardGroup>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "declareCard", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard declareCard
        {
            get { return _declareCard; }
            set { _declareCard = value; }
        }
        [ProtoMember(3, Name = "cardGroup", DataFormat = DataFormat.Default)]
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
