/*
 * Login award view events: open, close, claim, finish, and saving the award time.
 */
namespace ObdaVel.Main
{
	public enum LoginAwardEvent
	{
		CMD_Opened_View,
		CMD_Closed_View,
		CMD_CLICK_GET_LOGIN_AWARD_BTN,
		CMD_FINISH_GET_LOGIN_AWARD,
		CMD_LOGIN_AWAR_SAVE_TIME,

		EVENT_SHOW_GET_AWARD_RES,
		EVENT_SHOW_GET_AWARD_OUT_TIME,
		EVENT_LOGIN_AWARD_SAVE_TIME,
	}
}
