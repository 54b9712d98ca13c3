/*
 * Defines a protobuf-net message holding a user id and a flag, both optional. Fields at their
 * defaults (0 and false) are not written, so a reader cannot tell an absent field from a default
 * one.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_ActivePlayerRequest")]
    public class GG_ActivePlayerRequest : IExtensible
    {
        private int _userId;
        private bool _isPoolCardCanDig;
        /// <summary>
        /// Holds fields read under tags this class does not declare, so they survive a decode and
        /// re-encode. GetExtensionObject creates it lazily.
        /// </summary>
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "isPoolCardCanDig", DataFormat = DataFormat.Default), DefaultValue(default(bool))]
        public bool isPoolCardCanDig
        {
            get { return _isPoolCardCanDig; }
            set { _isPoolCardCanDig = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
