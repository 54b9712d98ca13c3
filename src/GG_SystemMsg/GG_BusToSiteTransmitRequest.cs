/*
 * Defines a protobuf-net message that carries a transfer from one site to another. The sender and
 * the receiver are each identified by a raw byte name and an integer id. Three integers give the
 * mode, command and type, and an integer list holds the payload. Every member is optional, so a
 * reader sees null or zero for any field the sender left out. Field numbers 1 to 8 are the wire
 * contract, and both peers need the same numbering to decode each other.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_BusToSiteTransmitRequest")]
  public class GG_BusToSiteTransmitRequest : global::ProtoBuf.IExtensible
  {
    public GG_BusToSiteTransmitRequest() {}
    
    /// <summary>
    /// Names travel as raw bytes and no text encoding is applied here, so both ends must agree on
    /// one; a null array is left off the wire.
    /// </summary>
    private byte[] _sendSiteName;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"sendSiteName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    public byte[] sendSiteName
    {
      get { return _sendSiteName; }
      set { _sendSiteName = value; }
    }
    private byte[] _recvSiteName;
    [global::System.ComponentModel.DefaultValueAttribute(null)]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"recvSiteName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] recvSiteName
    {
      get { return _recvSiteName; }
      set { _recvSiteName = value; }
    }
    /// <summary>
    /// TwosComplement writes the int as a plain varint, so a negative id such as -1 costs ten
    /// bytes, while 0 equals the declared default and is not written at all.
    /// </summary>
    private int _sendSiteId;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"sendSiteId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sendSiteId
    {
      get { return _sendSiteId; }
      set { _sendSiteId = value; }
    }
    private int _recvSiteId;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"recvSiteId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    public int recvSiteId
    {
      get { return _recvSiteId; }
      set { _recvSiteId = value; }
    }
    private int _transmitMode;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"transmitMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int transmitMode
    {
      get { return _transmitMode; }
      set { _transmitMode = value; }
    }
    private int _transmitCmd;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"transmitCmd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int transmitCmd
    {
      get { return _transmitCmd; }
      set { _transmitCmd = value; }
    }
    private int _transmitType;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"transmitType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int transmitType
    {
      get { return _transmitType; }
      set { _transmitType = value; }
    }
    /// <summary>
    /// The list is readonly and has no setter, so the deserializer fills this same instance and
    /// callers add to it instead of replacing it. An empty list writes nothing and reads back as
    /// empty, not null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _transmitData = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(8, Name=@"transmitData", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> transmitData
    {
      get { return _transmitData; }
    }
  
    /// <summary>
    /// Keeps fields this contract does not declare, so a message passed along still carries them.
    /// GetExtensionObject creates the holder lazily, and only when createIfMissing is true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
