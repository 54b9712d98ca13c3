/*
 * Defines the protobuf-net contract for a session-closed notice whose only field, errCode at tag
 * 1, is a varint int omitted when zero.
 */
using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_SystemMsg
{
    /// <summary>
    /// Session closed; errCode tells why (-2 while reconnecting, -3 otherwise).
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_SessionCloseRequest")]
    public class GG_SessionCloseRequest : IExtensible
    {
        /// <summary>
        /// A negative errCode is encoded as a ten-byte varint, because the format is
        /// TwosComplement, not ZigZag.
        /// </summary>
        private int _errCode;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "errCode", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int errCode
        {
            get { return _errCode; }
            set { _errCode = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
