namespace ObdaVel.Main
{
	public enum SettingCenterEvent
	{
		/// <summary>
		/// Sound and music switches are separate toggles.
		/// </summary>
		CMD_SET_SOUNDS_EFFECT_ON_OFF,//*设置声音效果开关
		CMD_SET_BG_MUSCI_ON_OFF,//*设置背景音乐开关
		CMD_CLICK_SWITCH_ACCOUNT,//*玩家点击切换账号
		CMD_CLICK_HELP_POP_BTN, //打开帮助中心
	}
}
