/*
 * Defines the protobuf-net contracts for hall traffic: a notice that a player's chip balance
 * changed, with a numeric reason, and a room list query. GG_GetRoomListResponse nests
 * GG_TypeRoomList entries, and each of those nests GG_RoomInfo entries, so one response carries a
 * two-level tree of repeated length-delimited sub-messages. Chip amounts and stakes are int64
 * varints, while ids, counts and levels are int32. The change reason travels as a plain int, and
 * the nested enum gives names to its values, so callers cast between the two.
 */
#pragma warning disable CS1591, CS0612, CS3021
#region Designer generated code

using pb = global::ProtoBuf;
using pbd = global::ProtoBuf.Meta;
using scg = global::System.Collections.Generic;
namespace GG_HallMsg {
  #region Messages
  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerChipsChangeRequest")]
  [global::System.Serializable]
  public class GG_PlayerChipsChangeRequest : pb::IExtensible {
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }

    /// <summary>
    /// Typed int rather than GG_EnumChipChangeReason, so values outside the enum decode without
    /// error. Compare it against the cast enum value; for example, game_buyin arrives as varint 1.
    /// </summary>
    private int _changeReason = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"changeReason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int changeReason {
      get { return _changeReason; }
      set { _changeReason = value; }
    }

    /// <summary>
    /// A long, as are maxChips and outChipsCount, so balances beyond the int range fit. A 0 balance
    /// is omitted on write and reads back as 0.
    /// </summary>
    private long _currentChips = default(long);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"currentChips", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long currentChips {
      get { return _currentChips; }
      set { _currentChips = value; }
    }

    /// <summary>
    /// Written only when non-zero, so a receiver cannot tell a zero maximum from one the sender
    /// never set.
    /// </summary>
    private long _maxChips = default(long);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"maxChips", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long maxChips {
      get { return _maxChips; }
      set { _maxChips = value; }
    }

    /// <summary>
    /// Another 64-bit varint with default 0. Like the other chip fields, it is independent, and the
    /// message itself does not relate it to currentChips or maxChips.
    /// </summary>
    private long _outChipsCount = default(long);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"outChipsCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long outChipsCount {
      get { return _outChipsCount; }
      set { _outChipsCount = value; }
    }
    private pb::IExtension extensionObject;
    /// <summary>
    /// Keeps unknown fields from the peer so they survive a read-then-write round trip of this
    /// message.
    /// </summary>
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// The values are the wire numbers and are not contiguous: after 18 they jump to 44 and then to
    /// 200 through 202. Existing entries must keep their numbers, and new reasons must not reuse
    /// them. refresh_chips is 0, the same as the field's default, so it is never written and an
    /// absent changeReason reads back as refresh_chips.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"GG_EnumChipChangeReason")]
    public enum GG_EnumChipChangeReason {
      [global::ProtoBuf.ProtoEnum(Name = @"refresh_chips", Value = 0)]
      refresh_chips = 0,
      [global::ProtoBuf.ProtoEnum(Name = @"game_buyin", Value = 1)]
      game_buyin = 1,
      [global::ProtoBuf.ProtoEnum(Name = @"game_give_back", Value = 2)]
      game_give_back = 2,
      [global::ProtoBuf.ProtoEnum(Name = @"game_start_bet", Value = 3)]
      game_start_bet = 3,
      [global::ProtoBuf.ProtoEnum(Name = @"game_timer_award", Value = 4)]
      game_timer_award = 4,
      [global::ProtoBuf.ProtoEnum(Name = @"login_award", Value = 5)]
      login_award = 5,
      [global::ProtoBuf.ProtoEnum(Name = @"play_task_award", Value = 6)]
      play_task_award = 6,
      [global::ProtoBuf.ProtoEnum(Name = @"goldcap_task_award", Value = 7)]
      goldcap_task_award = 7,
      [global::ProtoBuf.ProtoEnum(Name = @"sign_award", Value = 8)]
      sign_award = 8,
      [global::ProtoBuf.ProtoEnum(Name = @"friend_present", Value = 9)]
      friend_present = 9,
      [global::ProtoBuf.ProtoEnum(Name = @"bankrupt_relief", Value = 10)]
      bankrupt_relief = 10,
      [global::ProtoBuf.ProtoEnum(Name = @"upgrade_award", Value = 11)]
      upgrade_award = 11,
      [global::ProtoBuf.ProtoEnum(Name = @"register_award", Value = 12)]
      register_award = 12,
      [global::ProtoBuf.ProtoEnum(Name = @"buy_in_store", Value = 13)]
      buy_in_store = 13,
      [global::ProtoBuf.ProtoEnum(Name = @"buy_gift_cost", Value = 14)]
      buy_gift_cost = 14,
      [global::ProtoBuf.ProtoEnum(Name = @"buy_gift_failed_return", Value = 15)]
      buy_gift_failed_return = 15,
      [global::ProtoBuf.ProtoEnum(Name = @"sale_gift", Value = 16)]
      sale_gift = 16,
      [global::ProtoBuf.ProtoEnum(Name = @"invite_friend_award", Value = 17)]
      invite_friend_award = 17,
      [global::ProtoBuf.ProtoEnum(Name = @"gameover_account", Value = 18)]
      gameover_account = 18,
      [global::ProtoBuf.ProtoEnum(Name = @"purchase_prop_php", Value = 44)]
      purchase_prop_php = 44,
      [global::ProtoBuf.ProtoEnum(Name = @"timely_account", Value = 200)]
      timely_account = 200,
      [global::ProtoBuf.ProtoEnum(Name = @"botman_chips", Value = 201)]
      botman_chips = 201,
      [global::ProtoBuf.ProtoEnum(Name = @"game_tips", Value = 202)]
      game_tips = 202,
    }

  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerChipsChangeResponse")]
  [global::System.Serializable]
  public class GG_PlayerChipsChangeResponse : pb::IExtensible {
    /// <summary>
    /// Declares no fields, so an empty instance encodes to zero bytes. Any data a peer sends is
    /// held in the extension object.
    /// </summary>
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_RoomInfo")]
  [global::System.Serializable]
  public class GG_RoomInfo : pb::IExtensible {
    /// <summary>
    /// smallBlind and minCarry are longs, while playingCount and showLevel below are ints. All four
    /// default to 0 and are omitted when 0.
    /// </summary>
    private long _smallBlind = default(long);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long smallBlind {
      get { return _smallBlind; }
      set { _smallBlind = value; }
    }

    private long _minCarry = default(long);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"minCarry", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long minCarry {
      get { return _minCarry; }
      set { _minCarry = value; }
    }

    /// <summary>
    /// A plain int varint taken as sent. The contract places no bound on it, and a negative value
    /// would cost ten bytes on the wire.
    /// </summary>
    private int _playingCount = default(int);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"playingCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int playingCount {
      get { return _playingCount; }
      set { _playingCount = value; }
    }

    private int _showLevel = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"showLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int showLevel {
      get { return _showLevel; }
      set { _showLevel = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_TypeRoomList")]
  [global::System.Serializable]
  public class GG_TypeRoomList : pb::IExtensible {
    /// <summary>
    /// Labels the group of rooms in blindRooms. The contract allows several GG_TypeRoomList entries
    /// with the same roomType in one response.
    /// </summary>
    private int _roomType = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"roomType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int roomType {
      get { return _roomType; }
      set { _roomType = value; }
    }

    /// <summary>
    /// A get-only list of nested GG_RoomInfo messages, appended to in place on read. An empty list
    /// sends nothing, and the receiver then sees an empty list.
    /// </summary>
    private readonly scg::List<GG_RoomInfo> _blindRooms = new scg::List<GG_RoomInfo>();
    [global::ProtoBuf.ProtoMember(2, Name = @"blindRooms", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_RoomInfo> blindRooms {
      get { return _blindRooms; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_GetRoomListRequest")]
  [global::System.Serializable]
  public class GG_GetRoomListRequest : pb::IExtensible {
    /// <summary>
    /// The whole request is this one userId. A request with userId 0 encodes to zero bytes.
    /// </summary>
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_GetRoomListResponse")]
  [global::System.Serializable]
  public class GG_GetRoomListResponse : pb::IExtensible {
    /// <summary>
    /// The top level of the room tree. Each element is a length-prefixed GG_TypeRoomList whose own
    /// blindRooms list holds the individual rooms.
    /// </summary>
    private readonly scg::List<GG_TypeRoomList> _roomList = new scg::List<GG_TypeRoomList>();
    [global::ProtoBuf.ProtoMember(1, Name = @"roomList", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_TypeRoomList> roomList {
      get { return _roomList; }
    }

    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_GetAutoMatchRoomRequest")]
  [global::System.Serializable]
  public class GG_GetAutoMatchRoomRequest : pb::IExtensible {
    /// <summary>
    /// Same single-field layout as GG_GetRoomListRequest, with userId at tag 1, so the two requests
    /// are told apart only by the message type chosen when reading.
    /// </summary>
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  #endregion

}

#pragma warning restore CS1591, CS0612, CS3021
#endregion Designer generated code
