/*
 * Defines a protobuf-net message of a user id, an int digType and one card at tags 1 to 3. Zero
 * ints and a null card are omitted, so a reader cannot tell an explicit 0 from an absent field.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerDigCardRequest")]
    public class GG_PlayerDigCardRequest : IExtensible
    {
        private int _userId;
        private int _digType;
        /// <summary>
        /// Nested message at tag 3. It stays null when the tag is missing from the input, so
        /// readers must check for null before use.
        /// </summary>
        private GG_PokerCard _card;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "digType", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int digType
        {
            get { return _digType; }
            set { _digType = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = "card", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard card
        {
            get { return _card; }
            set { _card = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
