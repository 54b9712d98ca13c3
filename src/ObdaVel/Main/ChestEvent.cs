/*
 * Login-award chest and activity-center red-point events: requesting, showing and saving the award
 * time, claiming the award, and updating chest animation and red-point state.
 */
namespace ObdaVel.Main
{
	public enum ChestEvent
	{
		CMD_REQUEST_LOGIN_AWARD_TIME, 	//*发送请求礼包时间的command
		CMD_REQUEST_SHOW_LOGIN_AWARD_TO_COMMAND, //显示当前登录礼包到commond上
		CMD_REQUEST_SHOW_LOGIN_AWARD_TO_LOGINMDT, //显示当前登录礼包到lobbyMidiator上
		
		CMD_UPDATE_CHEST_BOX_ANI_STATE, //*更新箱子开关activity中心的播画状态
		EVENT_AVTIVITY_HAS_REDPOINT, //活动中心活动有红点
		EVENT_AVTIVITY_CENTER_REDPOINT_STATE, //*更新活动中心的红点状态
		
		EVENT_SAVE_LOGIN_AWARD_TIME, //保存登录礼包时间
		EVENT_GET_LOGIN_AWARD,

	}
}
