/*
 * Defines protobuf-net enums for five namespaces: system commands, message types, hall commands,
 * kick-out reasons, and card rank and suit. Each member's ProtoEnum attribute repeats its C# name
 * and number. The number is what goes on the wire, and the name is how the value is known in the
 * proto contract. Nothing here holds code or state, only fixed numbers that both ends of a
 * connection must agree on.
 */
using ProtoBuf;

namespace GG_SystemCmd
{
	/// <summary>
	/// GG_CMD_UNKNOWN takes 0, the default of any GG_EnumSystemCmd value, so an unset command reads
	/// as unknown; the other commands run 1 to 13 with no gaps.
	/// </summary>
	[ProtoContract(Name=@"GG_EnumSystemCmd")]
	public enum GG_EnumSystemCmd
	{
			
		[ProtoEnum(Name=@"GG_CMD_UNKNOWN", Value=0)]
		GG_CMD_UNKNOWN = 0,
			
		[ProtoEnum(Name=@"GG_CMD_HEARTBEAT", Value=1)]
		GG_CMD_HEARTBEAT = 1,
			
		[ProtoEnum(Name=@"GG_CMD_SESSION_OPEN", Value=2)]
		GG_CMD_SESSION_OPEN = 2,
			
		[ProtoEnum(Name=@"GG_CMD_SESSION_CLOSE", Value=3)]
		GG_CMD_SESSION_CLOSE = 3,
			
		[ProtoEnum(Name=@"GG_CMD_CONNECT_FAILED", Value=4)]
		GG_CMD_CONNECT_FAILED = 4,
			
		[ProtoEnum(Name=@"GG_CMD_COMM_RPC", Value=5)]
		GG_CMD_COMM_RPC = 5,
			
		[ProtoEnum(Name=@"GG_CMD_SHUTDOWN_SESSION", Value=6)]
		GG_CMD_SHUTDOWN_SESSION = 6,
			
		[ProtoEnum(Name=@"GG_CMD_SESSION_SILENT", Value=7)]
		GG_CMD_SESSION_SILENT = 7,
			
		[ProtoEnum(Name=@"GG_CMD_SITE_REGISTER_BUS", Value=8)]
		GG_CMD_SITE_REGISTER_BUS = 8,
			
		[ProtoEnum(Name=@"GG_CMD_SITE_TO_BUS_TRANSMIT", Value=9)]
		GG_CMD_SITE_TO_BUS_TRANSMIT = 9,
			
		[ProtoEnum(Name=@"GG_CMD_BUS_TO_SITE_TRANSMIT", Value=10)]
		GG_CMD_BUS_TO_SITE_TRANSMIT = 10,
			
		[ProtoEnum(Name=@"GG_CMD_SESSION_REOPEN", Value=11)]
		GG_CMD_SESSION_REOPEN = 11,
			
		[ProtoEnum(Name=@"GG_CMD_STREAM_OVER_CTRL", Value=12)]
		GG_CMD_STREAM_OVER_CTRL = 12,
			
		[ProtoEnum(Name=@"GG_CMD_MQ_TRANSMIT", Value=13)]
		GG_CMD_MQ_TRANSMIT = 13
	}
}

namespace GG_MsgType
{
	
	/// <summary>
	/// Request and response codes are built from two bit flags: a request is GG_REQUEST_MASK plus a
	/// small number, and its response is GG_RESPONSE_MASK plus the same number, so a pair shares
	/// its low bits.
	/// </summary>
	[ProtoContract(Name=@"GG_EnumMsgType")]
	public enum GG_EnumMsgType
	{
			
		[ProtoEnum(Name=@"GG_FIRST_VALUE", Value=0)]
		GG_FIRST_VALUE = 0,
	
		/// <summary>
		/// 16384 is 0x4000, bit 14; every *_REQUEST member below sets it, e.g. GG_HEARTBEAT_REQUEST
		/// 16388 = 16384 + 4, with SYN 1, ASYN 2, REGISTER 3 and NOTIFY 5 as the other low parts.
		/// </summary>
		[ProtoEnum(Name=@"GG_REQUEST_MASK", Value=16384)]
		GG_REQUEST_MASK = 16384,
		
		/// <summary>
		/// 32768 is 0x8000, bit 15; each *_RESPONSE member sets it, and removing it gives the
		/// request's low part, e.g. 32772 - 32768 = 4, matching 16388 - 16384; testing bit 14 or
		/// bit 15 tells request from response.
		/// </summary>
		[ProtoEnum(Name=@"GG_RESPONSE_MASK", Value=32768)]
		GG_RESPONSE_MASK = 32768,
		
		[ProtoEnum(Name=@"GG_NOFIFY_MASK", Value=5)]
		GG_NOFIFY_MASK = 5,
		
		[ProtoEnum(Name=@"GG_SYN_REQUEST", Value=16385)]
		GG_SYN_REQUEST = 16385,
		
		[ProtoEnum(Name=@"GG_SYN_RESPONSE", Value=32769)]
		GG_SYN_RESPONSE = 32769,
		
		[ProtoEnum(Name=@"GG_ASYN_REQUEST", Value=16386)]
		GG_ASYN_REQUEST = 16386,
		
		[ProtoEnum(Name=@"GG_ASYN_RESPONSE", Value=32770)]
		GG_ASYN_RESPONSE = 32770,
		
		[ProtoEnum(Name=@"GG_REGISTER_REQUEST", Value=16387)]
		GG_REGISTER_REQUEST = 16387,
		
		[ProtoEnum(Name=@"GG_REGISTER_RESPONSE", Value=32771)]
		GG_REGISTER_RESPONSE = 32771,
		
		[ProtoEnum(Name=@"GG_HEARTBEAT_REQUEST", Value=16388)]
		GG_HEARTBEAT_REQUEST = 16388,
		
		[ProtoEnum(Name=@"GG_HEARTBEAT_RESPONSE", Value=32772)]
		GG_HEARTBEAT_RESPONSE = 32772,
		
		[ProtoEnum(Name=@"GG_NOTIFY_REQUEST", Value=16389)]
		GG_NOTIFY_REQUEST = 16389,
		
		[ProtoEnum(Name=@"GG_NOTIFY_RESPONSE", Value=32773)]
		GG_NOTIFY_RESPONSE = 32773
	}
}

namespace GG_HallCmd
{
	
	/// <summary>
	/// Declaration order is not value order: room commands 2027 to 2038 come first, then player
	/// commands 2009 to 2026 with gaps such as 2012 to 2014. Only the Value numbers are written, so
	/// members may be moved, but a changed number would be read as a different command.
	/// </summary>
	[ProtoContract(Name=@"GG_EnumHallCmd")]
	public enum GG_EnumHallCmd
	{
			
		[ProtoEnum(Name=@"GG_CMD_BEGIN", Value=0)]
		GG_CMD_BEGIN = 0,
			
		/// <summary>
		/// The first four room queries, 2027 to 2030, reappear as multiroom queries 2034 to 2037 in
		/// the same order, seven apart; SEARCH_ROOM 2033 pairs with SEARCH_MULTIROOM 2038.
		/// </summary>
		[ProtoEnum(Name=@"GG_CMD_GET_ROOM_LIST", Value=2027)]
		GG_CMD_GET_ROOM_LIST = 2027,
			
		[ProtoEnum(Name=@"GG_CMD_GET_AUTO_MATCH_ROOM", Value=2028)]
		GG_CMD_GET_AUTO_MATCH_ROOM = 2028,
			
		[ProtoEnum(Name=@"GG_CMD_GET_BLIND_MATCH_ROOM", Value=2029)]
		GG_CMD_GET_BLIND_MATCH_ROOM = 2029,
			
		[ProtoEnum(Name=@"GG_CMD_GET_CHANGE_MATCH_ROOM", Value=2030)]
		GG_CMD_GET_CHANGE_MATCH_ROOM = 2030,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_GAME_OVER", Value=2031)]
		GG_CMD_PLAYER_GAME_OVER = 2031,
			
		[ProtoEnum(Name=@"GG_CMD_USER_GAME_ROOM_INFO", Value=2032)]
		GG_CMD_USER_GAME_ROOM_INFO = 2032,
			
		[ProtoEnum(Name=@"GG_CMD_SEARCH_ROOM", Value=2033)]
		GG_CMD_SEARCH_ROOM = 2033,
			
		[ProtoEnum(Name=@"GG_CMD_GET_MULTIROOM_LIST", Value=2034)]
		GG_CMD_GET_MULTIROOM_LIST = 2034,
			
		[ProtoEnum(Name=@"GG_CMD_GET_AUTO_MATCH_MULTIROOM", Value=2035)]
		GG_CMD_GET_AUTO_MATCH_MULTIROOM = 2035,
			
		[ProtoEnum(Name=@"GG_CMD_GET_BLIND_MATCH_MULTIROOM", Value=2036)]
		GG_CMD_GET_BLIND_MATCH_MULTIROOM = 2036,
			
		[ProtoEnum(Name=@"GG_CMD_GET_CHANGE_MATCH_MULTIROOM", Value=2037)]
		GG_CMD_GET_CHANGE_MATCH_MULTIROOM = 2037,
			
		[ProtoEnum(Name=@"GG_CMD_SEARCH_MULTIROOM", Value=2038)]
		GG_CMD_SEARCH_MULTIROOM = 2038,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_CHIPS_CHANGE", Value=2009)]
		GG_CMD_PLAYER_CHIPS_CHANGE = 2009,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_COINS_CHANGE", Value=2010)]
		GG_CMD_PLAYER_COINS_CHANGE = 2010,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_UPGRADE", Value=2011)]
		GG_CMD_PLAYER_UPGRADE = 2011,
			
		[ProtoEnum(Name=@"GG_CMD_USER_BANKRUPT", Value=2015)]
		GG_CMD_USER_BANKRUPT = 2015,
			
		[ProtoEnum(Name=@"GG_CMD_USER_COMM_NOTIFY", Value=2016)]
		GG_CMD_USER_COMM_NOTIFY = 2016,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_CHARM_UPGRADE", Value=2023)]
		GG_CMD_PLAYER_CHARM_UPGRADE = 2023,
			
		[ProtoEnum(Name=@"GG_CMD_PLAYER_LOGIN_ELSEWHERE", Value=2025)]
		GG_CMD_PLAYER_LOGIN_ELSEWHERE = 2025,
			
		[ProtoEnum(Name=@"GG_CMD_USER_TOKEN_LOGIN_DCENTER", Value=2026)]
		GG_CMD_USER_TOKEN_LOGIN_DCENTER = 2026
	}
}

namespace GG_HallMsg
{
	
	/// <summary>
	/// Reasons start at 0, so an unset reason equals GG_KICKFOR_LOGIN_ELSEWHERE rather than a
	/// neutral value.
	/// </summary>
	[ProtoContract(Name=@"GG_EnumKickOutReason")]
	public enum GG_EnumKickOutReason
	{
			
		[ProtoEnum(Name=@"GG_KICKFOR_LOGIN_ELSEWHERE", Value=0)]
		GG_KICKFOR_LOGIN_ELSEWHERE = 0,
			
		[ProtoEnum(Name=@"GG_KICKFOR_SEAL_ACCOUNT", Value=1)]
		GG_KICKFOR_SEAL_ACCOUNT = 1
	}
}

namespace GG_GameMsg
{
	
	/// <summary>
	/// Ranks use face value for 2 to 10, then J 11, Q 12, K 13 and A 14, so numeric order puts the
	/// ace highest, with the two jokers above at 15 and 16; no member is 0, so
	/// default(EnumPokerPoint) names no rank.
	/// </summary>
	[ProtoContract(Name=@"EnumPokerPoint")]
	public enum EnumPokerPoint
	{
			
		[ProtoEnum(Name=@"P2", Value=2)]
		P2 = 2,
			
		[ProtoEnum(Name=@"P3", Value=3)]
		P3 = 3,
			
		[ProtoEnum(Name=@"P4", Value=4)]
		P4 = 4,
			
		[ProtoEnum(Name=@"P5", Value=5)]
		P5 = 5,
			
		[ProtoEnum(Name=@"P6", Value=6)]
		P6 = 6,
			
		[ProtoEnum(Name=@"P7", Value=7)]
		P7 = 7,
			
		[ProtoEnum(Name=@"P8", Value=8)]
		P8 = 8,
			
		[ProtoEnum(Name=@"P9", Value=9)]
		P9 = 9,
			
		[ProtoEnum(Name=@"P10", Value=10)]
		P10 = 10,
			
		[ProtoEnum(Name=@"J", Value=11)]
		J = 11,
			
		[ProtoEnum(Name=@"Q", Value=12)]
		Q = 12,
			
		[ProtoEnum(Name=@"K", Value=13)]
		K = 13,
			
		[ProtoEnum(Name=@"A", Value=14)]
		A = 14,
			
		[ProtoEnum(Name=@"JOKER1", Value=15)]
		JOKER1 = 15,
			
		[ProtoEnum(Name=@"JOKER2", Value=16)]
		JOKER2 = 16
	}
	
	/// <summary>
	/// Suits run 1 to 4 with no 0 member, so an unassigned EnumPokerColor holds 0, which is none of
	/// the four suits.
	/// </summary>
	[ProtoContract(Name=@"EnumPokerColor")]
	public enum EnumPokerColor
	{
			
		[ProtoEnum(Name=@"spades", Value=1)]
		spades = 1,
			
		[ProtoEnum(Name=@"hearts", Value=2)]
		hearts = 2,
			
		[ProtoEnum(Name=@"clubs", Value=3)]
		clubs = 3,
			
		[ProtoEnum(Name=@"diamonds", Value=4)]
		diamonds = 4
	}
}
