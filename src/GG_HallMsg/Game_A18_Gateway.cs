#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace GG_HallMsg
{

    /// <summary>
    /// Declares roomId at field 1, isEscape at field 2 and gameHost at field 3.
    /// GG_GetBlindMatchRoomResponse and GG_GetChangeMatchRoomResponse use the same numbers, types
    /// and formats. Bytes written from any of the three therefore decode field for field into the
    /// others, and a change to one layout has to be mirrored in the other two to keep that true.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_GetAutoMatchRoomResponse")]
    public class GG_GetAutoMatchRoomResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Initialized to default(int) to match the DefaultValue attribute on roomId. A field
        /// missing on decode leaves this initializer in place. If the initializer and the attribute
        /// ever differed, a sender that skipped the default would be read back as the initializer
        /// value instead.
        /// </summary>
        private int _roomId = default(int);
        private int _isEscape = default(int);
        /// <summary>
        /// The setter stores the caller's array reference as-is, so later writes to that array show
        /// up here and in any later serialization. It stays null when field 3 is absent from the
        /// decoded bytes, so readers must check it before use.
        /// </summary>
        private byte[] _gameHost;
        /// <summary>
        /// Lazily created store for field numbers this class does not declare. protobuf-net fills
        /// it while decoding and writes its contents back when the message is serialized again, so
        /// unknown fields survive a decode and re-encode round trip instead of being dropped.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Field 1 with the varint wire type gives the tag byte (1&lt;&lt;3)|0 = 0x08. roomId = 300
        /// encodes as 0x08 0xAC 0x02, three bytes. Zero equals the DefaultValue and is omitted
        /// entirely, so a receiver cannot tell an explicit 0 from an unset field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        /// <summary>
        /// Under TwosComplement a negative int is sign-extended to 64 bits before varint encoding.
        /// isEscape = -1 therefore costs ten payload bytes plus the tag 0x10, eleven in all. Any
        /// value from 1 to 127 fits in a single byte after the tag.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"isEscape", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int isEscape
        {
            get { return _isEscape; }
            set { _isEscape = value; }
        }

        /// <summary>
        /// Length-delimited field with tag (3&lt;&lt;3)|2 = 0x1A, followed by a varint length. A
        /// 4-byte array encodes as 0x1A 0x04 and then the four bytes, six bytes in total. The bytes
        /// are copied raw with no text encoding applied.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"gameHost", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] gameHost
        {
            get { return _gameHost; }
            set { _gameHost = value; }
        }

        /// <summary>
        /// Explicit IExtensible implementation, so it is reachable only through the interface. When
        /// createIfMissing is true and nothing is stored yet, Extensible.GetExtensionObject creates
        /// the object and assigns it back through the ref argument. With false it returns whatever
        /// is stored, which may be null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds userId at field 1 and smallBlind at field 2. In GG_GetChangeMatchRoomRequest,
    /// smallBlind sits at field 3 instead. Only field numbers reach the wire, so the two requests
    /// are not interchangeable even though they share property names.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_GetBlindMatchRoomRequest")]
    public class GG_GetBlindMatchRoomRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        /// <summary>
        /// A long, so its varint can run up to ten bytes. smallBlind = 50 encodes as tag 0x10
        /// followed by 0x32. A negative value takes the full ten-byte varint under TwosComplement.
        /// </summary>
        private long _smallBlind = default(long);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Laid out exactly like GG_GetAutoMatchRoomResponse: roomId at 1, isEscape at 2, gameHost at
    /// 3, each optional and left out at its default. A missing gameHost decodes to null.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_GetBlindMatchRoomResponse")]
    public class GG_GetBlindMatchRoomResponse : global::ProtoBuf.IExtensible
    {
        private int _roomId = default(int);
        private int _isEscape = default(int);
        private byte[] _gameHost;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"isEscape", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int isEscape
        {
            get { return _isEscape; }
            set { _isEscape = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"gameHost", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] gameHost
        {
            get { return _gameHost; }
            set { _gameHost = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Compared with GG_GetBlindMatchRoomRequest, this class adds currentRoomId at field 2 and
    /// moves smallBlind to field 3. Renumbering any field breaks peers built with the old numbers.
    /// Renaming a property alone leaves the bytes unchanged, because only the number is encoded.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_GetChangeMatchRoomRequest")]
    public class GG_GetChangeMatchRoomRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _currentRoomId = default(int);
        private long _smallBlind = default(long);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// Zero is never sent for this field. A receiver decoding the message cannot tell
        /// currentRoomId = 0 apart from a sender that omitted the field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"currentRoomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int currentRoomId
        {
            get { return _currentRoomId; }
            set { _currentRoomId = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Third class with the roomId, isEscape and gameHost layout at fields 1 to 3. For equal
    /// property values, its encoded bytes are identical to those of the other two classes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_GetChangeMatchRoomResponse")]
    public class GG_GetChangeMatchRoomResponse : global::ProtoBuf.IExtensible
    {
        private int _roomId = default(int);
        private int _isEscape = default(int);
        private byte[] _gameHost;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"isEscape", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int isEscape
        {
            get { return _isEscape; }
            set { _isEscape = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"gameHost", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] gameHost
        {
            get { return _gameHost; }
            set { _gameHost = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Five optional scalars at fields 1 to 5. For example, userId 7, roomId 12, smallBlind 0,
    /// roomType 1 and deskType 0 encode as 0x08 0x07 0x10 0x0C 0x20 0x01, six bytes, because both
    /// zero fields are skipped.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerGameOverRequest")]
    public class GG_PlayerGameOverRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _roomId = default(int);
        private long _smallBlind = default(long);
        private int _roomType = default(int);
        private int _deskType = default(int);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }

        /// <summary>
        /// roomType and deskType are plain ints, and no set of allowed values is declared. They
        /// take tags 0x20 and 0x28 when nonzero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"roomType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomType
        {
            get { return _roomType; }
            set { _roomType = value; }
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"deskType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int deskType
        {
            get { return _deskType; }
            set { _deskType = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Declares no properties of its own, so a fresh instance serializes to zero bytes. On decode,
    /// every field in the input is unknown to this class and lands in extensionObject rather than
    /// being lost.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerGameOverResponse")]
    public class GG_PlayerGameOverResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Uses the same numbers as GG_PlayerGameOverRequest for roomId, smallBlind, roomType and
    /// deskType (2 to 5). Field 1, however, is the byte array m_game_host here, where that class
    /// has the int userId. Their wire types differ (length-delimited versus varint), so the two
    /// classes are not interchangeable on the wire.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserGameRoomInfoRequest")]
    public class GG_UserGameRoomInfoRequest : global::ProtoBuf.IExtensible
    {
        private byte[] _m_game_host;
        private int _roomId = default(int);
        private long _smallBlind = default(long);
        private int _roomType = default(int);
        private int _deskType = default(int);
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Tag byte 0x0A: field 1, length-delimited. A null array writes nothing, so the tag and
        /// length prefix appear only after the setter has been given an array.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"m_game_host", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] m_game_host
        {
            get { return _m_game_host; }
            set { _m_game_host = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"roomType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomType
        {
            get { return _roomType; }
            set { _roomType = value; }
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"deskType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int deskType
        {
            get { return _deskType; }
            set { _deskType = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Another class with no declared properties. An empty input decodes to an instance whose only
    /// state is extensionObject, and it writes back out as an empty buffer unless unknown fields
    /// were kept.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserGameRoomInfoResponse")]
    public class GG_UserGameRoomInfoResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds userId at field 1 and roomId at field 2. An instance with both at zero encodes to an
    /// empty buffer, which decodes back to the same zero values.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_SearchRoomRequest")]
    public class GG_SearchRoomRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _roomId = default(int);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Here gameHost sits at field 2 with tag 0x12, unlike the match-room responses, where it is
    /// field 3. For example, roomId 5, no gameHost, smallBlind 100 and playingCount 3 encode as
    /// 0x08 0x05 0x18 0x64 0x20 0x03.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_SearchRoomResponse")]
    public class GG_SearchRoomResponse : global::ProtoBuf.IExtensible
    {
        private int _roomId = default(int);
        private byte[] _gameHost;
        private long _smallBlind = default(long);
        private int _playingCount = default(int);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int roomId
        {
            get { return _roomId; }
            set { _roomId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"gameHost", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] gameHost
        {
            get { return _gameHost; }
            set { _gameHost = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"smallBlind", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long smallBlind
        {
            get { return _smallBlind; }
            set { _smallBlind = value; }
        }

        /// <summary>
        /// Tag 0x20. A count of 0 is omitted, so a decoded playingCount of 0 may mean either an
        /// explicit zero or an absent field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"playingCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int playingCount
        {
            get { return _playingCount; }
            set { _playingCount = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds userId, changeReason and currentCoins at fields 1 to 3. changeReason is a plain int,
    /// and no mapping of its values is declared in this class.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerCoinsChangeRequest")]
    public class GG_PlayerCoinsChangeRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _changeReason = default(int);
        private long _currentCoins = default(long);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"changeReason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int changeReason
        {
            get { return _changeReason; }
            set { _changeReason = value; }
        }

        /// <summary>
        /// Tag 0x18. currentCoins = 1,000,000 needs 20 bits, which is three 7-bit varint groups
        /// (0xC0 0x84 0x3D), four bytes including the tag.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"currentCoins", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long currentCoins
        {
            get { return _currentCoins; }
            set { _currentCoins = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerCoinsChangeResponse")]
    public class GG_PlayerCoinsChangeResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds userId, newLevel, currentCharm and nextUpgradeCharm at fields 1 to 4. Nothing in the
    /// class relates these values to one another, for example by comparing currentCharm with
    /// nextUpgradeCharm. Any such rule lives in the code that fills or reads the message.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerCharmUpgradRequest")]
    public class GG_PlayerCharmUpgradRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _newLevel = default(int);
        private long _currentCharm = default(long);
        private long _nextUpgradeCharm = default(long);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"newLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int newLevel
        {
            get { return _newLevel; }
            set { _newLevel = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"currentCharm", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long currentCharm
        {
            get { return _currentCharm; }
            set { _currentCharm = value; }
        }

        /// <summary>
        /// Tag 0x20. An unset nextUpgradeCharm and one explicitly set to 0 produce identical bytes,
        /// so a reader sees 0 either way.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"nextUpgradeCharm", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long nextUpgradeCharm
        {
            get { return _nextUpgradeCharm; }
            set { _nextUpgradeCharm = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerCharmUpgradResponse")]
    public class GG_PlayerCharmUpgradResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Declares bankruptTimes (1), reliefChips (2) and awardTimes (3) and no user id field. The
    /// encoded body alone therefore names no user.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserBankruptRequest")]
    public class GG_UserBankruptRequest : global::ProtoBuf.IExtensible
    {
        private int _bankruptTimes = default(int);
        private long _reliefChips = default(long);
        private int _awardTimes = default(int);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"bankruptTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int bankruptTimes
        {
            get { return _bankruptTimes; }
            set { _bankruptTimes = value; }
        }

        /// <summary>
        /// Long varint at tag 0x10. reliefChips = 2000 encodes as 0x10 0xD0 0x0F, because 2000
        /// splits into the 7-bit groups 80 and 15.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"reliefChips", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long reliefChips
        {
            get { return _reliefChips; }
            set { _reliefChips = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"awardTimes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int awardTimes
        {
            get { return _awardTimes; }
            set { _awardTimes = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserBankruptResponse")]
    public class GG_UserBankruptResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Carries two int selectors, notifyMsgType (1) and notifyMsgId (2), plus notifyData (3) as raw
    /// length-delimited bytes. This class does not look inside the array, so any structure it has
    /// is decoded elsewhere.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserCommNotifyRequest")]
    public class GG_UserCommNotifyRequest : global::ProtoBuf.IExtensible
    {
        private int _notifyMsgType = default(int);
        private int _notifyMsgId = default(int);
        private byte[] _notifyData;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"notifyMsgType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int notifyMsgType
        {
            get { return _notifyMsgType; }
            set { _notifyMsgType = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"notifyMsgId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int notifyMsgId
        {
            get { return _notifyMsgId; }
            set { _notifyMsgId = value; }
        }

        /// <summary>
        /// Tag 0x1A. The setter keeps the caller's array reference. If the same buffer is reused
        /// for another message before this one is serialized, this message changes too.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"notifyData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] notifyData
        {
            get { return _notifyData; }
            set { _notifyData = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserCommNotifyResponse")]
    public class GG_UserCommNotifyResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds reason as a varint at field 1 and description as length-delimited bytes at field 2.
    /// description is a byte array, not a string, so any text conversion happens outside this
    /// class.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerLoginElsewhereRequest")]
    public class GG_PlayerLoginElsewhereRequest : global::ProtoBuf.IExtensible
    {
        private int _reason = default(int);
        private byte[] _description;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"reason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        /// <summary>
        /// Tag 0x12. A null description is left out, and an absent field decodes back to null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] description
        {
            get { return _description; }
            set { _description = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerLoginElsewhereResponse")]
    public class GG_PlayerLoginElsewhereResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Five optional fields: userId and newLevel as ints, and currentExp, upgradeExp and awardChips
    /// as longs. Zero values are skipped, so a message with only userId set encodes to just its tag
    /// and varint.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerUpgradeRequest")]
    public class GG_PlayerUpgradeRequest : global::ProtoBuf.IExtensible
    {
        private int _userId = default(int);
        private int _newLevel = default(int);
        private long _currentExp = default(long);
        private long _upgradeExp = default(long);
        private long _awardChips = default(long);
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int userId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"newLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int newLevel
        {
            get { return _newLevel; }
            set { _newLevel = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"currentExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long currentExp
        {
            get { return _currentExp; }
            set { _currentExp = value; }
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"upgradeExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long upgradeExp
        {
            get { return _upgradeExp; }
            set { _upgradeExp = value; }
        }

        /// <summary>
        /// Tag (5&lt;&lt;3)|0 = 0x28. awardChips = 0 is omitted, so an upgrade with no award
        /// decodes to the default 0 without the field being present.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired=false, Name=@"awardChips", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long awardChips
        {
            get { return _awardChips; }
            set { _awardChips = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_PlayerUpgradeResponse")]
    public class GG_PlayerUpgradeResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A single length-delimited field: userToken at field 1, tag 0x0A. A 16-byte token encodes as
    /// 0x0A 0x10 followed by the sixteen bytes, eighteen in all. A token of 128 bytes or more needs
    /// a two-byte length prefix.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserTokenLoginDcenterRequest")]
    public class GG_UserTokenLoginDcenterRequest : global::ProtoBuf.IExtensible
    {
        private byte[] _userToken;
        private global::ProtoBuf.IExtension extensionObject;

        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"userToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] userToken
        {
            get { return _userToken; }
            set { _userToken = value; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Has no declared properties, like the other empty responses. Any field it receives is kept
    /// only in extensionObject and written back out from there.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GG_UserTokenLoginDcenterResponse")]
    public class GG_UserTokenLoginDcenterResponse : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
