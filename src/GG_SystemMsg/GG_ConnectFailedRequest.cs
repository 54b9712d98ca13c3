/*
 * Declares a protobuf-net message that reports a failed connection through one optional integer
 * error code at field 1. An errCode of 0 equals the default and is not written, so a missing code
 * and a zero code both read back as 0.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_ConnectFailedRequest")]
  public class GG_ConnectFailedRequest : global::ProtoBuf.IExtensible
  {
    public GG_ConnectFailedRequest() {}
    
    private int _errCode;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"errCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int errCode
    {
      get { return _errCode; }
      set { _errCode = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
