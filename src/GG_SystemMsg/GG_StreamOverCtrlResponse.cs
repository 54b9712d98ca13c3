/*
 * Declares an empty protobuf-net reply to the flow-control request. It has no fields, and unknown
 * ones are preserved in its extension object.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_StreamOverCtrlResponse")]
  public class GG_StreamOverCtrlResponse : global::ProtoBuf.IExtensible
  {
    public GG_StreamOverCtrlResponse() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
