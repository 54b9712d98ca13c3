/*
 * Defines a protobuf-net message with a user id, an int dropScore, a long dropChips and one card
 * at tags 1 to 4. Zero numbers and a null card are skipped during encoding and read back as 0 or
 * null.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerDropRequest")]
    public class GG_PlayerDropRequest : IExtensible
    {
        private int _userId;
        private int _dropScore;
        /// <summary>
        /// A 64-bit field, so values beyond the int range survive the round trip. TwosComplement
        /// still makes negative values cost ten bytes.
        /// </summary>
        private long _dropChips;
        /// <summary>
        /// Optional nested message. When null it is not written, and a decode without tag 4 leaves
        /// it null.
        /// </summary>
        private GG_PokerCard _dropCard;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "dropScore", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int dropScore
        {
            get { return _dropScore; }
            set { _dropScore = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = "dropChips", DataFormat = DataFormat.TwosComplement), DefaultValue(default(long))]
        public long dropChips
        {
            get { return _dropChips; }
            set { _dropChips = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = "dropCard", DataFormat = DataFormat.Default), DefaultValue(null)]
        public GG_PokerCard dropCard
        {
            get { return _dropCard; }
            set { _dropCard = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
