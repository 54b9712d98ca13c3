namespace ObdaVel.Main
{
	/// <summary>
	/// 新手行为相关事件列表.
	/// </summary>
	public enum NoviceBehaviorEvent
	{
		/// <summary>
		/// 大厅打开给予奖励的界面.
		/// </summary>
		EVENT_CLICK_REGISTER_PACKER,
		
		/// <summary>
		/// 【打开连续登录界面，点击领取按钮】.
		/// 达成条件：当天登录获得奖励
		/// </summary>
		EVENT_CLICK_REGISTER_RECEIVE,
		
		/// <summary>
		/// 【打开连续登录界面，点击关闭按钮】.
		/// 达成条件：当天登录获得奖励
		/// </summary>
		EVENT_CLICK_REGISTER_CLOSE,
		
		/// <summary>
		/// 【没有进入房间主动开过来的】.
		/// 大厅任意可以进入选场界面的点击
		/// </summary>
		EVENT_CLICK_PLAY_NOW,
		
		/// <summary>
		/// 【第一次，桌子点击摸牌】.
		/// 桌子可以摸牌的时候点击摸牌，需要剔除引导时候强制的
		/// </summary>
		EVENT_CLICK_TABLE_DRAW,
		
		/// <summary>
		/// 【桌子上点击“整理牌按钮”】
		/// </summary>
		EVENT_CLICK_TABLE_SORT,
		
		/// <summary>
		/// 【桌子上点击“丢弃牌”】.
		/// </summary>
		EVENT_CLICK_TABLE_DISCARD,

		/// <summary>
		/// 【桌子上点击“组合牌”】
		/// </summary>
		EVENT_CLICK_TABLE_GROUP,

		/// <summary>
		/// 【桌子上点击“宣布”】
		/// </summary>
		EVENT_CLICK_TABLE_DECLARE,
	}
}
