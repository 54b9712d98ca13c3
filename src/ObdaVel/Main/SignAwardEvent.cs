/*
 * Sign-in commands: the sign-in button click and the reward animation.
 */
namespace ObdaVel.Main
{
	public enum SignAwardEvent
	{
		CMD_CLICK_SIGN_IN_BTN,///签到按钮的点击command
		CMD_SHOW_SIGN_IN_REWARD_ANIMATION,//展示签到领奖的动画
	}
}
