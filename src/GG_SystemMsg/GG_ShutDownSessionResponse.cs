/*
 * Declares an empty protobuf-net reply to the session shutdown request. It carries no data, and
 * any unknown fields are kept in its extension object.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_ShutDownSessionResponse")]
  public class GG_ShutDownSessionResponse : global::ProtoBuf.IExtensible
  {
    public GG_ShutDownSessionResponse() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
