/*
 * A click command to claim the register award, and an event that shows the result.
 */
namespace ObdaVel.Main
{
	public enum RegistAwardEvent
	{
		CMD_CLICK_GET_REGIST_AWARD_BTN,//玩家点击领取连接奖励的按钮
		EVENT_SHOW_GET_REGIST_AWARD,//返回领取连续登陆奖励的结果
	}
}
