namespace ObdaVel.Main
{
	public enum FirstPayEvent
	{
		/// <summary>
		/// Server notices toggle the first-pay button.
		/// </summary>
		EVENT_SWITCH_FIRST_PAY_BUTTON,	// * * * * 收到通知控制首冲按钮的状态
		OPEN_FIRST_PAY_WINDOW,		// * * * * 已经打开首冲面板
		CLOSE_FIRST_PAY_WINDOW,		// * * * * 已经关闭首冲面板
		ChooseTypeByBtn, //选择按钮类型
		JUMP_TO_SHOP,	// * * * * 跳到商店
		CLICK_GET_REWARD,	//* * * * 点击领取奖励
		SHOW_CHANGE_WINDOW_BTN, //显示改变按钮图片
		/// <summary>
		/// Request commands are paired with the DECODE commands below, which parse the responses.
		/// </summary>
		CMD_REQUEST_FIRSTPAY_REWARD_DATA,	//*发送请求礼包数据的command
		CMD_CHOOSE_DO_BY_BTN_TYPE, //选择按钮时执行的操作
		CMD_CONFIRM_GET_FIRST_PAY_AWARD,	// *发送请求领取首冲奖励的command
		/// <summary>
		/// Runs after a successful payment to refresh the first-pay state.
		/// </summary>
		CMD_AFTER_FIRST_PAY, //成功支付后执行的操作
		
		CMD_DECODE_REQUEST_FIRSTPAY_REWARD_DATA, //解码请求礼包数据的返回
		
		CMD_DECODE_CONFIRM_GET_FIRST_PAY_AWARD, //解码请求领取首冲奖励的返回
	}
}
