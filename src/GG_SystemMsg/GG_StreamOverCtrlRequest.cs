/*
 * Declares a protobuf-net request that names a flow-control rule by an optional integer id. A
 * nested enum lists two control kinds: one for sending speed and one for sequence repeats.
 */
using System;

namespace GG_SystemMsg
{
	[Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_StreamOverCtrlRequest")]
  public class GG_StreamOverCtrlRequest : global::ProtoBuf.IExtensible
  {
    public GG_StreamOverCtrlRequest() {}
    /// <summary>
    /// The enum values 0 and 1 are the numbers written on the wire, so renumbering or reordering
    /// them changes what peers decode.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"SpeedCtrl")]
    public enum SpeedCtrl
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"send_speed_over_ctrl", Value=0)]
      send_speed_over_ctrl = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"seq_repeat_over_ctrl", Value=1)]
      seq_repeat_over_ctrl = 1
    }
  
    /// <summary>
    /// An id of 0 equals the default and is omitted, so it cannot be told apart from an unset id.
    /// </summary>
    private int _ctrlRuleId;
    [global::System.ComponentModel.DefaultValueAttribute(default(int))]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ctrlRuleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ctrlRuleId
    {
      get { return _ctrlRuleId; }
      set { _ctrlRuleId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    {
			return  global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); 
    }

  }

}
