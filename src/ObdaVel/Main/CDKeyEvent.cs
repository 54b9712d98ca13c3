/*
 * Click events from the CD key view: the fans button and the redeem button.
 */
namespace ObdaVel.Main
{
	public enum CDKeyEvent
	{
		EVENT_CLICK_FANS_BTN, //* * * * 点击粉丝按钮
		EVENT_CLICK_VERIFICATION_BTN, //* * * *点击CDKey兑换按钮
	}
}
