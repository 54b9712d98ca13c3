/*
 * Defines the Protocol Buffers message contracts, through protobuf-net attributes, that a
 * card-table room exchanges: one full room-state snapshot, plus request and response messages for
 * applying for a seat, sitting down, standing up, quitting, buying in, showing a face and
 * reporting chips. Every type is a plain data holder whose private fields sit behind properties
 * tagged with field numbers, so the wire layout is fixed by those numbers rather than by member
 * order or names. Scalar fields are optional and skipped on write when they equal their default.
 * Lists are read-only and filled in place by the serializer. Each type keeps unrecognized fields
 * in an extension object so they survive a read and re-write.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GG_GameMsg
{
    /// <summary>
    /// Snapshot of one room in a single message: stakes, game phase, seated players, shared and
    /// hand cards, pot, whose turn it is and the phase timers. Field numbers 1 to 25 are the wire
    /// identity. Renumbering or reusing one breaks compatibility with peers that still use the old
    /// numbers. Renaming a property does not change the bytes, because only the number is encoded.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_FlushRoomRequest")]
    public class GG_FlushRoomRequest : IExtensible
    {

        /// <summary>
        /// Stake amounts are long, while most counters here are int. With TwosComplement, a value
        /// up to 127 costs one byte after the key, 1000 costs two (0xE8 0x07), and any negative
        /// value costs ten.
        /// </summary>
        private long _smallBlind;
        private long _minCarry;

        private int _gameStatus;
        private int _maxPlaying;
        /// <summary>
        /// Collection fields are readonly and created here, so a freshly constructed or
        /// deserialized message never exposes a null list. The serializer adds decoded elements to
        /// this same list instance and does not assign a new one.
        /// </summary>
        private readonly List<GG_PlayerInfo> _player = new List<GG_PlayerInfo>();
        private int _roomType;
        private int _deskType;
        private readonly List<GG_PokerCard> _cardPool = new List<GG_PokerCard>();
        private int _bottomCardCount;
        /// <summary>
        /// The only single nested message in this class; it stays null unless a sender includes it.
        /// </summary>
        private GG_PokerCard _jokerCard;

        private long _chipsPool;
        private int _currentActiveSeat;
        private int _dealerIndex;
        private int _timeLeft;
        private int _applyDeclareSeatnum;
        private int _active1Sec;
        private int _active2Sec;
        private int _distributSec;
        private int _declareSec;
        private int _waitGameSec;
        private readonly List<GG_PokerCard> _handCard = new List<GG_PokerCard>();
        private int _dropScore1;
        private int _dropScore2;
        private bool _isPoolCardCanDig;
        private readonly List<PB_IngamePlayer> _ingamePlayer = new List<PB_IngamePlayer>();

        /// <summary>
        /// The gameStatus property is typed int, not this enum, so the serializer accepts and
        /// writes any integer there, including values that match no member.
        /// </summary>
        [ProtoContract(Name = @"EnumGameStatus")]
        public enum EnumGameStatus
        {
            /// <summary>
            /// Zero is what an absent int field decodes to, so a message with no gameStatus reads
            /// back as this member.
            /// </summary>
            [ProtoEnum(Name = @"GAME_STATUS_FIRST", Value = 0)]
            GAME_STATUS_FIRST = 0,
            /// <summary>
            /// 65535 is 0xFFFF, the low 16 bits all set. Every other nonzero member here is a
            /// single bit inside that range, so for example (8 | 32) &amp; 65535 still equals 40.
            /// </summary>
            [ProtoEnum(Name = @"GAME_ROUND_MASK", Value = 65535)]
            GAME_ROUND_MASK = 65535,
            /// <summary>
            /// From here the values double (1, 2, 4 … 128), giving each member its own bit.
            /// Declaration order, with the mask listed before them, changes no value, because each
            /// one is assigned explicitly.
            /// </summary>
            [ProtoEnum(Name = @"GAME_UNREADY", Value = 1)]
            GAME_UNREADY = 1,
            [ProtoEnum(Name = @"GAME_WAIT_PLAYING", Value = 2)]
            GAME_WAIT_PLAYING = 2,
            [ProtoEnum(Name = @"GAME_DEALER_CARD", Value = 4)]
            GAME_DEALER_CARD = 4,
            [ProtoEnum(Name = @"GAME_ACTIVE1", Value = 8)]
            GAME_ACTIVE1 = 8,
            [ProtoEnum(Name = @"GAME_ACTIVE2", Value = 16)]
            GAME_ACTIVE2 = 16,
            [ProtoEnum(Name = @"GAME_DECLARE", Value = 32)]
            GAME_DECLARE = 32,
            [ProtoEnum(Name = @"GAME_DISTRIBUTE", Value = 64)]
            GAME_DISTRIBUTE = 64,
            [ProtoEnum(Name = @"GAME_SHUFFLE_CARD", Value = 128)]
            GAME_SHUFFLE_CARD = 128,

        }

        /// <summary>
        /// Field 1 uses a one-byte key (1 &lt;&lt; 3 | 0 = 0x08). It is optional with a default of
        /// 0, so a smallBlind of 0 is not written and an absent field reads back as 0; zero and
        /// missing cannot be told apart.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"smallBlind", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }
        /// <summary>
        /// Attribute order on a property makes no difference; the ProtoMember number alone places
        /// this value as field 2.
        /// </summary>
        [DefaultValue(default(long))]
        [ProtoMember(2, IsRequired = false, Name = @"minCarry", DataFormat = DataFormat.TwosComplement)]
        public long minCarry
        {
            get {
                return _minCarry;
            }
            set {
                _minCarry = value;
            }
        }
        /// <summary>
        /// Because this is an int, a value such as 3, which matches no EnumGameStatus member, still
        /// round-trips unchanged. Casting it to the enum in C# yields an unnamed value rather than
        /// an error.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"gameStatus", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int gameStatus
        {
            get {
                return _gameStatus;
            }
            set {
                _gameStatus = value;
            }
        }
        [DefaultValue(default(int))]
        [ProtoMember(4, IsRequired = false, Name = @"maxPlaying", DataFormat = DataFormat.TwosComplement)]
        public int maxPlaying
        {
            get { return _maxPlaying; }
            set { _maxPlaying = value; }
        }
        /// <summary>
        /// Repeated field 5 has no setter, so callers fill it with Add or Clear on the returned
        /// list. Each element is written as its own length-prefixed entry, and an empty list writes
        /// nothing. Merging a second payload into an existing instance appends to the entries
        /// already present instead of replacing them.
        /// </summary>
        [ProtoMember(5, Name = @"player", DataFormat = DataFormat.Default)]
        public List<GG_PlayerInfo> player
        {
            get {
                return _player;
            }
        }

        [ProtoMember(6, IsRequired = false, Name = @"roomType", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int roomType
        {
            get {
                return _roomType;
            }
            set {
                _roomType = value;
            }
        }
        [ProtoMember(7, IsRequired = false, Name = @"deskType", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int deskType
        {
            get {
                return _deskType;
            }
            set {
                _deskType = value;
            }
        }
        /// <summary>
        /// Same read-only pattern as player. Cards come back in the order they were added, because
        /// repeated entries are written and read in list order.
        /// </summary>
        [ProtoMember(8, Name = @"cardPool", DataFormat = DataFormat.Default)]
        public List<GG_PokerCard> cardPool
        {
            get {
                return _cardPool;
            }
        }
        /// <summary>
        /// This count is sent on its own, so it need not equal cardPool.Count or handCard.Count;
        /// nothing in this class ties them together.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(9, IsRequired = false, Name = @"bottomCardCount", DataFormat = DataFormat.TwosComplement)]
        public int bottomCardCount
        {
            get {
                return _bottomCardCount;
            }
            set {
                _bottomCardCount = value;
            }
        }
        /// <summary>
        /// DefaultValue(null) means a null jokerCard is skipped on write, and a message without
        /// field 10 leaves the property null, so readers must check for null first. A non-null card
        /// is written as a nested length-prefixed message.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(10, IsRequired = false, Name = @"jokerCard", DataFormat = DataFormat.Default)]
        public GG_PokerCard jokerCard
        {
            get {
                return _jokerCard;
            }
            set {
                _jokerCard = value;
            }
        }
        /// <summary>
        /// Pot total as a long. This class computes nothing from the player list; the value is
        /// exactly what the sender set.
        /// </summary>
        [DefaultValue(default(long))]
        [ProtoMember(11, IsRequired = false, Name = @"chipsPool", DataFormat = DataFormat.TwosComplement)]
        public long chipsPool
        {
            get {
                return _chipsPool;
            }
            set {
                _chipsPool = value;
            }
        }
        /// <summary>
        /// Seat 0 and an omitted field decode the same way, because 0 is the default and is never
        /// written.
        /// </summary>
        [ProtoMember(12, IsRequired = false, Name = @"currentActiveSeat", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int currentActiveSeat
        {
            get {
                return _currentActiveSeat;
            }
            set {
                _currentActiveSeat = value;
            }
        }
        [ProtoMember(13, IsRequired = false, Name = @"dealerIndex", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int dealerIndex
        {
            get {
                return _dealerIndex;
            }
            set {
                _dealerIndex = value;
            }
        }
        /// <summary>
        /// No unit travels with this value, so sender and receiver must agree on one.
        /// </summary>
        [ProtoMember(14, IsRequired = false, Name = @"timeLeft", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int timeLeft
        {
            get {
                return _timeLeft;
            }
            set {
                _timeLeft = value;
            }
        }
        [ProtoMember(15, IsRequired = false, Name = @"applyDeclareSeatnum", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int applyDeclareSeatnum
        {
            get {
                return _applyDeclareSeatnum;
            }
            set {
                _applyDeclareSeatnum = value;
            }
        }
        /// <summary>
        /// From field 16 upward the key needs two bytes: 16 &lt;&lt; 3 = 128, more than the 127 a
        /// single varint byte holds. Keys for fields 16 to 25 therefore cost one byte more than
        /// those for fields 1 to 15.
        /// </summary>
        [ProtoMember(16, IsRequired = false, Name = @"active1Sec", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int active1Sec
        {
            get {
                return _active1Sec;
            }
            set {
                _active1Sec = value;
            }
        }
        [DefaultValue(default(int))]
        [ProtoMember(17, IsRequired = false, Name = @"active2Sec", DataFormat = DataFormat.TwosComplement)]
        public int active2Sec
        {
            get {
                return _active2Sec;
            }
            set {
                _active2Sec = value;
            }
        }
        /// <summary>
        /// The property and wire name keep the spelling distributSec. The Name argument matters
        /// only to schema tools, but renaming the property affects every caller.
        /// </summary>
        [ProtoMember(18, IsRequired = false, Name = @"distributSec", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int distributSec
        {
            get {
                return _distributSec;
            }
            set {
                _distributSec = value;
            }
        }
        [ProtoMember(19, IsRequired = false, Name = @"declareSec", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int declareSec
        {
            get {
                return _declareSec;
            }
            set {
                _declareSec = value;
            }
        }
        [ProtoMember(20, IsRequired = false, Name = @"waitGameSec", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int waitGameSec
        {
            get {
                return _waitGameSec;
            }
            set {
                _waitGameSec = value;
            }
        }
        /// <summary>
        /// A second card list, separate from cardPool. As field 21, its two-byte key is repeated
        /// before every element.
        /// </summary>
        [ProtoMember(21, Name = @"handCard", DataFormat = DataFormat.Default)]
        public List<GG_PokerCard> handCard
        {
            get {
                return _handCard;
            }
        }

        /// <summary>
        /// Two independent int fields rather than a list, so each one is omitted separately when it
        /// is 0.
        /// </summary>
        [ProtoMember(22, IsRequired = false, Name = @"dropScore1", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int dropScore1
        {
            get {
                return _dropScore1;
            }
            set {
                _dropScore1 = value;
            }
        }
        [ProtoMember(23, IsRequired = false, Name = @"dropScore2", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int dropScore2
        {
            get {
                return _dropScore2;
            }
            set {
                _dropScore2 = value;
            }
        }
        /// <summary>
        /// A bool is written as a varint of 0 or 1. With DefaultValue(false), only true is ever
        /// written.
        /// </summary>
        [DefaultValue(false)]
        [ProtoMember(24, IsRequired = false, Name = @"isPoolCardCanDig", DataFormat = DataFormat.Default)]
        public bool isPoolCardCanDig
        {
            get {
                return _isPoolCardCanDig;
            }
            set {
                _isPoolCardCanDig = value;
            }
        }
        /// <summary>
        /// The highest field number in the message. A new field must take an unused number and must
        /// never reuse one of 1 to 25.
        /// </summary>
        [ProtoMember(25, Name = @"ingamePlayer", DataFormat = DataFormat.Default)]
        public List<PB_IngamePlayer> ingamePlayer
        {
            get {
                return _ingamePlayer;
            }
        }
        /// <summary>
        /// Holds fields read from the wire that this class does not declare, such as a field 26
        /// sent by a newer peer, so re-serializing the object writes them back. It stays null until
        /// the serializer asks for it with createIfMissing true.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IExtensible
        /// reference. Extensible.GetExtensionObject creates the store lazily and assigns it through
        /// the ref parameter. It returns null when the store is missing and createIfMissing is
        /// false.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// No fields of its own. An instance serializes to zero bytes unless extension data was
    /// captured, and any field it reads is kept only in the extension store.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_FlushRoomResponse")]
    public class GG_FlushRoomResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Identifies user, room and seat by int. The zero-is-absent rule applies, so a receiver cannot
    /// tell a request for seat 0 from one that left seatNumber out.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_ApplySeatRequest")]
    public class GG_ApplySeatRequest : IExtensible
    {

        private int _userId;
        private int _roomId;
        private int _seatNumber;
        /// <summary>
        /// autoBuyIn is an int, not a bool, so values other than 0 and 1 are carried unchanged.
        /// </summary>
        private int _autoBuyIn;

        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int roomId
        {
            get {
                return _roomId;
            }
            set {
                _roomId = value;
            }
        }
        [ProtoMember(3, IsRequired = false, Name = @"seatNumber", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int seatNumber
        {
            get {
                return _seatNumber;
            }
            set {
                _seatNumber = value;
            }
        }
        [ProtoMember(4, IsRequired = false, Name = @"autoBuyIn", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int autoBuyIn
        {
            get {
                return _autoBuyIn;
            }
            set {
                _autoBuyIn = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Because it has no fields, its bytes match those of every other empty response here. Which
    /// type it is must therefore be known from outside the payload.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_ApplySeatResponse")]
    public class GG_ApplySeatResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Unlike the apply requests, this carries a name along with user and seat, and it has no room
    /// id.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerSitDownRequest")]
    public class GG_PlayerSitDownRequest : IExtensible
    {

        private int _userId;
        /// <summary>
        /// Raw bytes, not a string. The serializer writes them as a length-delimited field and
        /// applies no text encoding, so any conversion to or from text happens outside this class.
        /// </summary>
        private byte[] _playerName;
        private int _seatNumber;

        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        /// <summary>
        /// Null is the default and is skipped on write, and a message without field 2 leaves the
        /// property null.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(2, IsRequired = false, Name = @"playerName", DataFormat = DataFormat.Default)]
        public byte[] playerName
        {
            get {
                return _playerName;
            }
            set {
                _playerName = value;
            }
        }
        [ProtoMember(3, IsRequired = false, Name = @"seatNumber", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int seatNumber
        {
            get {
                return _seatNumber;
            }
            set {
                _seatNumber = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_PlayerSitDownResponse")]
    public class GG_PlayerSitDownResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// For equal values this is byte-for-byte identical on the wire to GG_ApplyQuitRoomRequest,
    /// because both use fields 1 and 2 with the same int types.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_ApplyStandupRequest")]
    public class GG_ApplyStandupRequest : IExtensible
    {

        private int _userId;
        private int _roomId;

        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int roomId
        {
            get {
                return _roomId;
            }
            set {
                _roomId = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_ApplyStandupResponse")]
    public class GG_ApplyStandupResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Carries a user and a reason code; unlike the apply variant, it has no room id.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerStandUpRequest")]
    public class GG_PlayerStandUpRequest : IExtensible
    {

        private int _userId;
        private int _standUpReason;

        /// <summary>
        /// Reason codes 0 to 4. The standUpReason property is an int, so the wire does not enforce
        /// these members.
        /// </summary>
        [ProtoContract(Name = @"StandReason")]
        public enum StandReason
        {
            /// <summary>
            /// APPLY_STAND_UP is 0, which is never written, so a message with no standUpReason
            /// field reads back as this reason.
            /// </summary>
            [ProtoEnum(Name = @"APPLY_STAND_UP", Value = 0)]
            APPLY_STAND_UP = 0,
            [ProtoEnum(Name = @"QUIT_ROOM", Value = 1)]
            QUIT_ROOM = 1,
            [ProtoEnum(Name = @"NO_MORE_CHIPS", Value = 2)]
            NO_MORE_CHIPS = 2,
            [ProtoEnum(Name = @"OFFLINE_TIMEOUT", Value = 3)]
            OFFLINE_TIMEOUT = 3,
            [ProtoEnum(Name = @"OTHER_REASON", Value = 4)]
            OTHER_REASON = 4,

        }

        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        /// <summary>
        /// A value above 4 is carried as is, and casting it to StandReason gives an unnamed enum
        /// value rather than throwing.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"standUpReason", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int standUpReason
        {
            get {
                return _standUpReason;
            }
            set {
                _standUpReason = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_PlayerStandUpResponse")]
    public class GG_PlayerStandUpResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Besides the extension store, holds only a user id and room id, both optional and omitted
    /// when 0.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_ApplyQuitRoomRequest")]
    public class GG_ApplyQuitRoomRequest : IExtensible
    {

        private int _userId;
        private int _roomId;

        [DefaultValue(default(int))]
        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int roomId
        {
            get {
                return _roomId;
            }
            set {
                _roomId = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_ApplyQuitRoomResponse")]
    public class GG_ApplyQuitRoomResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// quitReason is a plain int with no enum of its own in this class. StandReason belongs to
    /// GG_PlayerStandUpRequest and is not referenced here.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerQuitRoomRequest")]
    public class GG_PlayerQuitRoomRequest : IExtensible
    {

        private int _userId;
        private int _quitReason;

        [DefaultValue(default(int))]
        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [ProtoMember(2, IsRequired = false, Name = @"quitReason", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int quitReason
        {
            get {
                return _quitReason;
            }
            set {
                _quitReason = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_PlayerQuitRoomResponse")]
    public class GG_PlayerQuitRoomResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Pairs an int user id with a long chip balance, the same int-for-ids and long-for-amounts
    /// split that GG_FlushRoomRequest uses for stakes.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerChips")]
    public class GG_PlayerChips : IExtensible
    {

        private int _userId;
        private long _currentChips;

        [DefaultValue(default(int))]
        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        /// <summary>
        /// A balance of 0 is not written and reads back as 0; a negative balance would take ten
        /// bytes.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"currentChips", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(long))]
        public long currentChips
        {
            get {
                return _currentChips;
            }
            set {
                _currentChips = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Carries an outcome flag and an amount but no user id, so the player it applies to must come
    /// from outside the message.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerBuyinRequest")]
    public class GG_PlayerBuyinRequest : IExtensible
    {

        private bool _buyResult;
        private long _buyinCount;

        /// <summary>
        /// Only true is written; false and absent both read back as false.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"buyResult", DataFormat = DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool buyResult
        {
            get {
                return _buyResult;
            }
            set {
                _buyResult = value;
            }
        }
        /// <summary>
        /// With TwosComplement, an amount of 1000 encodes in two bytes after the one-byte key 0x10
        /// (2 &lt;&lt; 3).
        /// </summary>
        [DefaultValue(default(long))]
        [ProtoMember(2, IsRequired = false, Name = @"buyinCount", DataFormat = DataFormat.TwosComplement)]
        public long buyinCount
        {
            get {
                return _buyinCount;
            }
            set {
                _buyinCount = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_PlayerBuyinResponse")]
    public class GG_PlayerBuyinResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Three int ids under fields 1 to 3. A faceId of 0 cannot be told apart from an omitted face.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_ApplyFaceShowRequest")]
    public class GG_ApplyFaceShowRequest : IExtensible
    {

        private int _userId;
        private int _roomId;
        private int _faceId;

        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [ProtoMember(2, IsRequired = false, Name = @"roomId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int roomId
        {
            get {
                return _roomId;
            }
            set {
                _roomId = value;
            }
        }
        [ProtoMember(3, IsRequired = false, Name = @"faceId", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int faceId
        {
            get {
                return _faceId;
            }
            set {
                _faceId = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [Serializable, ProtoContract(Name = @"GG_ApplyFaceShowResponse")]
    public class GG_ApplyFaceShowResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Uses the same fields 1 and 2 layout as GG_PlayerStandUpRequest and GG_PlayerQuitRoomRequest:
    /// a user id and then a second int. For equal values the three messages produce identical bytes
    /// and cannot be told apart by payload alone.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerFaceShowRequest")]
    public class GG_PlayerFaceShowRequest : IExtensible
    {

        private int _userId;
        private int _faceId;

        [DefaultValue(default(int))]
        [ProtoMember(1, IsRequired = false, Name = @"userId", DataFormat = DataFormat.TwosComplement)]
        public int userId
        {
            get {
                return _userId;
            }
            set {
                _userId = value;
            }
        }
        [DefaultValue(default(int))]
        [ProtoMember(2, IsRequired = false, Name = @"faceId", DataFormat = DataFormat.TwosComplement)]
        public int faceId
        {
            get {
                return _faceId;
            }
            set {
                _faceId = value;
            }
        }
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    /// <summary>
    /// Like the other empty responses, it keeps any data it receives only in its extension store.
    /// </summary>
    [Serializable, ProtoContract(Name = @"GG_PlayerFaceShowResponse")]
    public class GG_PlayerFaceShowResponse : IExtensible
    {

        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

}
