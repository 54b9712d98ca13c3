/*
 * Lobby events: CMD_ members carry button clicks, login award requests, bankrupt tips, going to a
 * table and red-point updates; EVENT_ members show panels, buttons and red points, or mark
 * entering and returning to the lobby.
 */
namespace ObdaVel.Main
{
	public enum LobbyEvent
	{
		CMD_SHOW_BANKRUPT_TIP,
		CMD_CLICK_PERSONALCENTER_BTN,
		CMD_CLICK_PLAYNOW_BTN,
		CMD_CLICK_LOBBBY__BTN,
		CMD_CLICK_FRIEND_BTN,
		CMD_CLICK_ACTIVITY_BTN,
		CMD_CLICK_MESSAGE_BTN,
		CMD_REQUEST_LOGIN_AWARDIN_INFO,
		CMD_CLICK_GET_AWARD_BTN,
		CMD_CLICK_FEEDBACK_BTN,
		CMD_CLICK_RANK_BTN,
		CMD_CLICK_CDKEY_BTN,
		CMD_LOBBY_GOTO_TABLE,

		EVENT_RETURN_LOBBY,
		EVENT_SHOW_SIGN_PANLE,
		EVENT_SHOW_LOGIN_AWARD_TIME,
		EVENT_SHOW_REGIST_AWARD_PANEL,
		EVENT_SHOW_RED_POINT,
		EVENT_FINISH_GET_LOGIN_AWARD,
		EVENT_ENTER_LOBBY,
		EVENT_SHOW_BANKRUPT_DISCOUNT_BTN,
		EVENT_SHOW_PAY_GIFT_DISCOUNT_BTN,
		CMD_UPDATE_RED_POINT,
		EVENT_SHOW_HALL_POP_VIEW,
	}
}
