/*
 * A click command to claim the register packs, and an event that shows the result.
 */
namespace ObdaVel.Main
{
	public enum RegistPacksEvent
	{
		CMD_CLICK_GET_REGIST_PACKS_BTN,//玩家点击领取连接奖励的按钮
		EVENT_SHOW_GET_REGIST_PACKS,//返回领取连续登陆奖励的结果
	}
}
