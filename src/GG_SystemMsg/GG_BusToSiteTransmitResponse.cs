/*
 * Declares an empty protobuf-net reply to the bus-to-site transfer. It has no members, so it
 * serializes to nothing, and unknown incoming fields are kept in its extension object.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_BusToSiteTransmitResponse")]
  public class GG_BusToSiteTransmitResponse : global::ProtoBuf.IExtensible
  {
    public GG_BusToSiteTransmitResponse() {}
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
