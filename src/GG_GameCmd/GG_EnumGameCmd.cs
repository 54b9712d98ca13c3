/*
 * Lists the table server's command ids as a protobuf-net contract enum. Each member is tagged with
 * its wire name and a value equal to its C# number, so the serializer and the session's switch
 * agree on every id.
 */
using ProtoBuf;

namespace GG_GameCmd
{
	/// <summary>
	/// Game (table) server commands. The original numbers are not known; these were chosen as one
	/// block from 3001 so that none meets a GG_EnumSystemCmd (0-13) or GG_EnumHallCmd (0, 2009-2038)
	/// value: the session keys all three enums into one command table and one switch.
	/// GG_CMD_ENTER_ROOM is the same command as GG_CMD_APPLY_ENTER_ROOM: TableService reads the
	/// enter-room reply under that name, while the request and its listener use the APPLY name.
	/// </summary>
	[ProtoContract(Name=@"GG_EnumGameCmd")]
	public enum GG_EnumGameCmd
	{
			
		/// <summary>
		/// The block runs without gaps from 3001 to 3043, so a new command takes 3044. Its
		/// ProtoEnum Value must equal the member's own number, or what goes over the wire will not
		/// match the number the code switches on.
		/// </summary>
		[ProtoEnum(Name=@"GG_CMD_USER_TOKEN_LOGIN_GAMESVR", Value=3001)]
		GG_CMD_USER_TOKEN_LOGIN_GAMESVR = 3001,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_ENTER_ROOM", Value=3002)]
		GG_CMD_APPLY_ENTER_ROOM = 3002,
			
		/// <summary>
		/// The Name strings repeat each identifier exactly, underscores included: APPLY_FLUSHROOM
		/// here and FLUSH_ROOM at 3004 are two commands, not two spellings of one.
		/// </summary>
		[ProtoEnum(Name=@"GG_CMD_APPLY_FLUSHROOM", Value=3003)]
		GG_CMD_APPLY_FLUSHROOM = 3003,
			
		[ProtoEnum(Name=@"GG_CMD_FLUSH_ROOM", Value=3004)]
		GG_CMD_FLUSH_ROOM = 3004,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_ROOM_STATUS", Value=3005)]
		GG_CMD_APPLY_ROOM_STATUS = 3005,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_SEAT", Value=3006)]
		GG_CMD_APPLY_SEAT = 3006,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_STANDUP", Value=3007)]
		GG_CMD_APPLY_STANDUP = 3007,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_QUIT_ROOM", Value=3008)]
		GG_CMD_APPLY_QUIT_ROOM = 3008,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_TRUSTEE_OFF", Value=3009)]
		GG_CMD_APPLY_TRUSTEE_OFF = 3009,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_DIG_CARD", Value=3010)]
		GG_CMD_APPLY_DIG_CARD = 3010,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_POST_CARD", Value=3011)]
		GG_CMD_APPLY_POST_CARD = 3011,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_DROP", Value=3012)]
		GG_CMD_APPLY_DROP = 3012,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_DECLARE", Value=3013)]
		GG_CMD_APPLY_DECLARE = 3013,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_LOSE_DECLARE", Value=3014)]
		GG_CMD_APPLY_LOSE_DECLARE = 3014,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_CLOSE_ACCOUNT_BOX", Value=3015)]
		GG_CMD_APPLY_CLOSE_ACCOUNT_BOX = 3015,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_FACESHOW", Value=3016)]
		GG_CMD_APPLY_FACESHOW = 3016,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_CHAT", Value=3017)]
		GG_CMD_APPLY_CHAT = 3017,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_USE_PROPS", Value=3018)]
		GG_CMD_APPLY_USE_PROPS = 3018,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_PRESENT_GIFT", Value=3019)]
		GG_CMD_APPLY_PRESENT_GIFT = 3019,
			
		[ProtoEnum(Name=@"GG_CMD_APPLY_TRANSMIT_MESSAGE", Value=3020)]
		GG_CMD_APPLY_TRANSMIT_MESSAGE = 3020,
			
		/// <summary>
		/// From 3021 on, the names lose the APPLY prefix. Pairs such as APPLY_DIG_CARD and
		/// PLAYER_DIG_CARD are separate numbers, so a handler registered for one never fires for
		/// the other.
		/// </summary>
		[ProtoEnum(Name=@"GG_CMD_NOTIFY_WAIT_GAME", Value=3021)]
		GG_CMD_NOTIFY_WAIT_GAME = 3021,
			
		[ProtoEnum(Name=@"GG_CMD_SHUFFLE_CARD", Value=3022)]
		GG_CMD_SHUFFLE_CARD = 3022,
			
		[ProtoEnum(Name=@"GG_CMD_DEAL_CARDS", Value=3023)]
		GG_CMD_DEAL_CARDS = 3023,
			
		[ProtoEnum(Name=@"GG_CMD_ACTIVE_PLAYER", Value=3024)]
		GG_CMD_ACTIVE_PLAYER = 3024,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_DIG_CARD", Value=3025)]
		GG_CMD_PLAYER_DIG_CARD = 3025,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_POST_CARD", Value=3026)]
		GG_CMD_PLAYER_POST_CARD = 3026,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_DROP", Value=3027)]
		GG_CMD_PLAYER_DROP = 3027,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_DECLARE", Value=3028)]
		GG_CMD_PLAYER_DECLARE = 3028,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_LOSE_DECLARE", Value=3029)]
		GG_CMD_PLAYER_LOSE_DECLARE = 3029,
			
		[ProtoEnum(Name=@"GG_CMD_GAME_OVER", Value=3030)]
		GG_CMD_GAME_OVER = 3030,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_CLOSE_ACCOUNT_BOX", Value=3031)]
		GG_CMD_PLAYER_CLOSE_ACCOUNT_BOX = 3031,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_TRUSTEE_ON", Value=3032)]
		GG_CMD_PLAYER_TRUSTEE_ON = 3032,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_TRUSTEE_OFF", Value=3033)]
		GG_CMD_PLAYER_TRUSTEE_OFF = 3033,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_SITDOWN", Value=3034)]
		GG_CMD_PLAYER_SITDOWN = 3034,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_STANDUP", Value=3035)]
		GG_CMD_PLAYER_STANDUP = 3035,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_QUIT_ROOM", Value=3036)]
		GG_CMD_PLAYER_QUIT_ROOM = 3036,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_BUYIN", Value=3037)]
		GG_CMD_PLAYER_BUYIN = 3037,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_CHAT", Value=3038)]
		GG_CMD_PLAYER_CHAT = 3038,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_FACESHOW", Value=3039)]
		GG_CMD_PLAYER_FACESHOW = 3039,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_USE_PROPS", Value=3040)]
		GG_CMD_PLAYER_USE_PROPS = 3040,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_PRESENT_GIFT", Value=3041)]
		GG_CMD_PLAYER_PRESENT_GIFT = 3041,
			
		/// <summary>
		/// The Name string keeps the member's spelling as it stands, NEWINTER included.
		/// </summary>
		[ProtoEnum(Name=@"GG_CMD_PLAYER_PRESENT_GIFT_NEWINTER", Value=3042)]
		GG_CMD_PLAYER_PRESENT_GIFT_NEWINTER = 3042,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_TRANSMIT_MESSAGE", Value=3043)]
		GG_CMD_PLAYER_TRANSMIT_MESSAGE = 3043,

		/// <summary>
		/// This alias has no ProtoEnum attribute of its own and is simply the value 3002. A switch
		/// therefore cannot carry case labels for both names, and ToString or Enum.GetName on 3002
		/// may give either name, since .NET does not specify which of two equal members it returns.
		/// </summary>
		GG_CMD_ENTER_ROOM = GG_CMD_APPLY_ENTER_ROOM
	}
}
