/*
 * Defines a protobuf-net message with a single optional user id at tag 1. The id is varint-encoded
 * and not written when it is 0, so an absent field decodes as 0.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_GameMsg
{
    [Serializable, ProtoContract(Name = "GG_PlayerTrusteeOffRequest")]
    public class GG_PlayerTrusteeOffRequest : IExtensible
    {
        private int _userId;
        /// <summary>
        /// Filled only when decoded input carries tags other than 1, which it keeps for
        /// re-encoding.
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
