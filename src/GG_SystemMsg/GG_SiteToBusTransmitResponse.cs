/*
 * Declares an empty protobuf-net reply for a site-to-bus transfer. It has no members, serializes
 * to nothing, and keeps unknown incoming fields in its extension object.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_SiteToBusTransmitResponse")]
  public class GG_SiteToBusTransmitResponse : global::ProtoBuf.IExtensible
  {
    public GG_SiteToBusTransmitResponse() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
