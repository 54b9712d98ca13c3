using System;
using ProtoBuf;
using System.ComponentModel;
namespace GG_MsgHeader
{
    /// <summary>
    /// Header in front of every packet body. GameNetworkPacker serializes it, encrypts it and
    /// prefixes its encrypted byte count, so the header has no fixed size; zero fields are left
    /// off the wire like in the other messages. length is the byte count of the body after it,
    /// and checkResult is cmdtype | type | sequenceid | length | responseResult.
    /// </summary>
    [Serializable, ProtoContract(Name = "GG_Header")]
    public class GG_Header : IExtensible
    {
        private int _cmdtype;
        private int _type;
        private int _sequenceid;
        private int _length;
        private int _responseResult;
        private int _checkResult;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "cmdtype", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int cmdtype
        {
            get { return _cmdtype; }
            set { _cmdtype = value; }
        }
        [ProtoMember(2, IsRequired = false, Name = "type", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        [ProtoMember(3, IsRequired = false, Name = "sequenceid", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int sequenceid
        {
            get { return _sequenceid; }
            set { _sequenceid = value; }
        }
        [ProtoMember(4, IsRequired = false, Name = "length", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int length
        {
            get { return _length; }
            set { _length = value; }
        }
        [ProtoMember(5, IsRequired = false, Name = "responseResult", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int responseResult
        {
            get { return _responseResult; }
            set { _responseResult = value; }
        }
        [ProtoMember(6, IsRequired = false, Name = "checkResult", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
        public int checkResult
        {
            get { return _checkResult; }
            set { _checkResult = value; }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
