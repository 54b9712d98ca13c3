/*
 * Defines the protobuf-net message contracts for one game round: applying to play a card and the
 * player's play, game-over settlement with the winner and each loser, room status queries, wait
 * and shuffle notices, and closing the settlement box. Each class only holds data. protobuf-net
 * binds each property to the wire by its ProtoMember tag, so the tag numbers, not the property
 * names or their order, decide compatibility with the peer. Scalars marked DefaultValue are
 * skipped on write when they equal that default, and they stay at it when absent on read. Repeated
 * fields are get-only lists filled in place. Unrecognized fields are kept in each message's
 * extension object.
 */
#pragma warning disable CS1591, CS0612, CS3021
#region Designer generated code

using pb = global::ProtoBuf;
using pbd = global::ProtoBuf.Meta;
using scg = global::System.Collections.Generic;
namespace GG_GameMsg {
  #region Messages
  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyPostCardRequest")]
  [global::System.Serializable]
  public class GG_ApplyPostCardRequest : pb::IExtensible {
    /// <summary>
    /// The backing value starts at 0. A request built without setting userId sends nothing for tag
    /// 1, and a receiver that finds no tag 1 reads 0, so "unset" and "id 0" look the same on
    /// arrival.
    /// </summary>
    private int _userId = default(int);
    /// <summary>
    /// TwosComplement writes a plain varint. A non-negative id takes one to five bytes, but a
    /// negative int is sign-extended to ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }
    private int _roomId = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int roomId {
      get { return _roomId; }
      set { _roomId = value; }
    }
    /// <summary>
    /// Null by default, so the GG_PokerCard sub-message is written only when assigned. A received
    /// request without tag 3 leaves card null, and readers must check it before dereferencing.
    /// </summary>
    private GG_PokerCard _card = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"card", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public GG_PokerCard card {
      get { return _card; }
      set { _card = value; }
    }
    /// <summary>
    /// Starts at -1 rather than 0, matching the DefaultValue below. A receiver sees -1 when tag 4
    /// is absent. Setting appScore to -1 sends nothing, which avoids the ten-byte varint a negative
    /// int would cost, while 0 is written explicitly as a single-byte varint.
    /// </summary>
    private int _appScore = -1;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"appScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(-1)]
    public int appScore {
      get { return _appScore; }
      set { _appScore = value; }
    }
    /// <summary>
    /// Stores fields whose tags this class does not declare, so a message read from a peer with
    /// extra fields can be written back without losing them. GetExtensionObject creates this store
    /// lazily, and only when createIfMissing is true.
    /// </summary>
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyPostCardResponse")]
  [global::System.Serializable]
  public class GG_ApplyPostCardResponse : pb::IExtensible {
    /// <summary>
    /// The list is readonly and has no setter, so protobuf-net appends decoded items to this same
    /// instance. Deserializing into an object that already holds cards adds to them instead of
    /// replacing them. An empty list writes no bytes.
    /// </summary>
    private readonly scg::List<GG_PokerCard> _handCards = new scg::List<GG_PokerCard>();
    [global::ProtoBuf.ProtoMember(1, Name = @"handCards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_PokerCard> handCards {
      get { return _handCards; }
    }

    /// <summary>
    /// Tag 2 is separate from handCards. Each pool card is its own length-prefixed GG_PokerCard
    /// entry, and list order is kept on the wire.
    /// </summary>
    private readonly scg::List<GG_PokerCard> _poolCards = new scg::List<GG_PokerCard>();
    [global::ProtoBuf.ProtoMember(2, Name = @"poolCards", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_PokerCard> poolCards {
      get { return _poolCards; }
    }

    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerPostCardRequest")]
  [global::System.Serializable]
  public class GG_PlayerPostCardRequest : pb::IExtensible {
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }

    /// <summary>
    /// Card is tag 2 here but tag 3 in GG_ApplyPostCardRequest. The two request types are therefore
    /// not wire-interchangeable even though they share property names.
    /// </summary>
    private GG_PokerCard _card = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"card", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public GG_PokerCard card {
      get { return _card; }
      set { _card = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerPostCardResponse")]
  [global::System.Serializable]
  public class GG_PlayerPostCardResponse : pb::IExtensible {
    /// <summary>
    /// This response declares no members, so a new instance serializes to zero bytes. Anything a
    /// peer sends for it lands in this extension object.
    /// </summary>
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_LoserInfo")]
  [global::System.Serializable]
  public class GG_LoserInfo : pb::IExtensible {
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }

    /// <summary>
    /// Declared long while the score fields are int, so loss amounts above 2,147,483,647 still fit.
    /// A zero amount is omitted and reads back as 0.
    /// </summary>
    private long _loseAccount = default(long);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"loseAccount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long loseAccount {
      get { return _loseAccount; }
      set { _loseAccount = value; }
    }

    /// <summary>
    /// Each PB_CardGroup element is written as its own tag-3 entry. Like the other get-only lists,
    /// it is appended to on deserialization rather than reassigned.
    /// </summary>
    private readonly scg::List<PB_CardGroup> _cardGroup = new scg::List<PB_CardGroup>();
    [global::ProtoBuf.ProtoMember(3, Name = @"cardGroup", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<PB_CardGroup> cardGroup {
      get { return _cardGroup; }
    }

    private int _score = default(int);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int score {
      get { return _score; }
      set { _score = value; }
    }

    /// <summary>
    /// An int rather than a bool, so whatever value the sender puts here is carried unchanged. Only
    /// 0, the default, is left off the wire.
    /// </summary>
    private int _isDrop = default(int);
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"isDrop", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int isDrop {
      get { return _isDrop; }
      set { _isDrop = value; }
    }

    private int _cardScore = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"cardScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int cardScore {
      get { return _cardScore; }
      set { _cardScore = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_GameOverRequest")]
  [global::System.Serializable]
  public class GG_GameOverRequest : pb::IExtensible {
    /// <summary>
    /// A request with no winner id set arrives without tag 1 and reads as 0, the same as a winner
    /// whose id really is 0.
    /// </summary>
    private int _winnerId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"winnerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int winnerId {
      get { return _winnerId; }
      set { _winnerId = value; }
    }

    /// <summary>
    /// A long like GG_LoserInfo.loseAccount, so the winner's amount and each loser's amount share
    /// the same 64-bit range.
    /// </summary>
    private long _winAccount = default(long);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"winAccount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long winAccount {
      get { return _winAccount; }
      set { _winAccount = value; }
    }

    /// <summary>
    /// Same element type as GG_LoserInfo.cardGroup, so the winner's groups and each loser's groups
    /// are encoded identically.
    /// </summary>
    private readonly scg::List<PB_CardGroup> _winnerCardGroup = new scg::List<PB_CardGroup>();
    [global::ProtoBuf.ProtoMember(3, Name = @"winnerCardGroup", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<PB_CardGroup> winnerCardGroup {
      get { return _winnerCardGroup; }
    }

    /// <summary>
    /// Each element is a nested GG_LoserInfo carrying its own userId, so a receiver can match
    /// losers to players by id rather than by list position.
    /// </summary>
    private readonly scg::List<GG_LoserInfo> _loserInfo = new scg::List<GG_LoserInfo>();
    [global::ProtoBuf.ProtoMember(4, Name = @"loserInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_LoserInfo> loserInfo {
      get { return _loserInfo; }
    }

    /// <summary>
    /// A repeated GG_PlayerChips sub-message, filled in place on read and omitted entirely when
    /// empty.
    /// </summary>
    private readonly scg::List<GG_PlayerChips> _playerChips = new scg::List<GG_PlayerChips>();
    [global::ProtoBuf.ProtoMember(5, Name = @"playerChips", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public scg::List<GG_PlayerChips> playerChips {
      get { return _playerChips; }
    }

    private int _winnerScore = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"winnerScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int winnerScore {
      get { return _winnerScore; }
      set { _winnerScore = value; }
    }

    /// <summary>
    /// Kept as a raw int, so any value the sender uses passes through without validation. 0 is the
    /// default and is not written.
    /// </summary>
    private int _gameoverType = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"gameoverType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int gameoverType {
      get { return _gameoverType; }
      set { _gameoverType = value; }
    }

    private int _winnerCardScore = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"winnerCardScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int winnerCardScore {
      get { return _winnerCardScore; }
      set { _winnerCardScore = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_GameOverResponse")]
  [global::System.Serializable]
  public class GG_GameOverResponse : pb::IExtensible {
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyRoomStatusRequest")]
  [global::System.Serializable]
  public class GG_ApplyRoomStatusRequest : pb::IExtensible {
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }

    private int _roomId = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int roomId {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyRoomStatusResponse")]
  [global::System.Serializable]
  public class GG_ApplyRoomStatusResponse : pb::IExtensible {
    /// <summary>
    /// Bound to tag 2, and this class declares no tag 1. A tag-1 field from a peer is not mapped to
    /// any property and is kept in the extension object instead.
    /// </summary>
    private int _status = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int status {
      get { return _status; }
      set { _status = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_NotifyWaitGameRequest")]
  [global::System.Serializable]
  public class GG_NotifyWaitGameRequest : pb::IExtensible {
    /// <summary>
    /// Both flag and seconds default to 0 and are omitted when 0. A notice with seconds = 0
    /// therefore arrives with no tag 2 and reads back as 0.
    /// </summary>
    private int _flag = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"flag", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int flag {
      get { return _flag; }
      set { _flag = value; }
    }

    private int _seconds = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int seconds {
      get { return _seconds; }
      set { _seconds = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_NotifyWaitGameResponse")]
  [global::System.Serializable]
  public class GG_NotifyWaitGameResponse : pb::IExtensible {
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ShuffleCardRequest")]
  [global::System.Serializable]
  public class GG_ShuffleCardRequest : pb::IExtensible {
    /// <summary>
    /// Both counts are int varints. A count of 0 is omitted on write and a missing count reads as
    /// 0, so zero and absent cannot be told apart.
    /// </summary>
    private int _poolCardCount = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"poolCardCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int poolCardCount {
      get { return _poolCardCount; }
      set { _poolCardCount = value; }
    }

    private int _bottomCardCount = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"bottomCardCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int bottomCardCount {
      get { return _bottomCardCount; }
      set { _bottomCardCount = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ShuffleCardResponse")]
  [global::System.Serializable]
  public class GG_ShuffleCardResponse : pb::IExtensible {
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyCloseAccountBoxRequest")]
  [global::System.Serializable]
  public class GG_ApplyCloseAccountBoxRequest : pb::IExtensible {
    /// <summary>
    /// Same tag layout as GG_ApplyRoomStatusRequest, with userId at 1 and roomId at 2. The bytes of
    /// either request decode cleanly as the other, so only the message type the caller picks tells
    /// them apart.
    /// </summary>
    private int _userId = default(int);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int userId {
      get { return _userId; }
      set { _userId = value; }
    }

    private int _roomId = default(int);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int roomId {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_ApplyCloseAccountBoxResponse")]
  [global::System.Serializable]
  public class GG_ApplyCloseAccountBoxResponse : pb::IExtensible {
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerCloseAccountBoxRequest")]
  [global::System.Serializable]
  public class GG_PlayerCloseAccountBoxRequest : pb::IExtensible {
    /// <summary>
    /// Carries only the player's id at tag 1. It has no roomId, unlike
    /// GG_ApplyCloseAccountBoxRequest.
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

  [global::ProtoBuf.ProtoContract(Name = @"GG_PlayerCloseAccountBoxResponse")]
  [global::System.Serializable]
  public class GG_PlayerCloseAccountBoxResponse : pb::IExtensible {
    private pb::IExtension extensionObject;
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  #endregion

}

#pragma warning restore CS1591, CS0612, CS3021
#endregion Designer generated code
