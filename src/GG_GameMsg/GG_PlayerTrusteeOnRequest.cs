/*
 * Defines a protobuf-net message with a single optional user id at tag 1. The id is varint-encoded
 * and omitted when 0, and a missing field reads back as 0.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerTrusteeOnRequest")]
    public class GG_PlayerTrusteeOnRequest : IExtensible
    {
        private int _userId;
        /// <summary>
        /// Holds any tags other than 1 found in decoded input. GetExtensionObject creates it
        /// lazily.
        /// </summary>
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "userId", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
