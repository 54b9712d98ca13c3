/*
 * Personal center commands to set the profile or request info and coin records, plus update
 * events.
 */
namespace ObdaVel.Main
{
	public enum PersonalCenterEvent
	{
		CMD_SET_USERNAME_SEX_AVATAR,
		CMD_REQUEST_USER_INFO,
		CMD_REQUEST_USER_COIN_RECORD,
		EVENT_USER_USER_COIN_UPDATED,
		EVENT_USER_INFO_UPDATED,
	}
}
