/*
 * Defines a protobuf-net message that relays data between two routing keys. Both keys are raw
 * bytes. Mode, command, type and a response result are optional integers, and the body is an
 * opaque byte array. Unset members read back as null or zero, because no member is required.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_MQTransmitRequest")]
  public class GG_MQTransmitRequest : global::ProtoBuf.IExtensible
  {
    public GG_MQTransmitRequest() {}
    
    /// <summary>
    /// Routing keys are bytes with no encoding applied here; a null key is simply omitted on the
    /// wire.
    /// </summary>
    private byte[] _sendRoutkey;
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sendRoutkey", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] sendRoutkey
    {
      get { return _sendRoutkey; }
      set { _sendRoutkey = value; }
    }
    private byte[] _recvRoutKey;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"recvRoutKey", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public byte[] recvRoutKey
    {
      get { return _recvRoutKey; }
      set { _recvRoutKey = value; }
    }
    private int _transmitMode;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"transmitMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int transmitMode
    {
      get { return _transmitMode; }
      set { _transmitMode = value; }
    }
    private int _msgCmd;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"msgCmd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int msgCmd
    {
      get { return _msgCmd; }
      set { _msgCmd = value; }
    }
    private int _msgType;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"msgType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int msgType
    {
      get { return _msgType; }
      set { _msgType = value; }
    }
    /// <summary>
    /// A result of 0 equals the default and is not written, so a reader cannot tell a zero result
    /// from an absent one.
    /// </summary>
    private int _msgResponseResult;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"msgResponseResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int msgResponseResult
    {
      get { return _msgResponseResult; }
      set { _msgResponseResult = value; }
    }
    /// <summary>
    /// The body is passed through as bytes without any interpretation in this class; null leaves
    /// field 7 out entirely.
    /// </summary>
    private byte[] _msgData;
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"msgData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] msgData
    {
      get { return _msgData; }
      set { _msgData = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
