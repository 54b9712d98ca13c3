/*
 * Declares an empty protobuf-net request that opens a session. Its presence is the whole message,
 * and any unknown fields are kept in its extension object.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_SessionOpenRequest")]
  public class GG_SessionOpenRequest : global::ProtoBuf.IExtensible
  {
    public GG_SessionOpenRequest() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
