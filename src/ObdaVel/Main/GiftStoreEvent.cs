namespace ObdaVel.Main
{
	public enum GiftStoreEvent
	{
		/// <summary>
		/// Entry and list setup happen before the player opens the store.
		/// </summary>
		CMD_Set_Entry_Gift_Store, // 设置礼包入口
		CMD_Player_Open_Gift_Store, // 玩家打开礼包商店
		CMD_Request_Gift_Store_List, // 请求礼包列表数据
		CMD_Request_Gifts_Discount, // 请求折扣数据
		
		/// <summary>
		/// Lobby and table buys both lead to CMD_Request_Buy_Gift.
		/// </summary>
		CMD_Lobby_Click_Buy_Gift, // 点击购买礼包
		CMD_Table_Click_Buy_Gift,
		CMD_Request_Buy_Gift, // 请求购买礼包
		CMD_Buy_Gift_Finshed_Handle,

		Event_Refresh_Discount_Msg, // 刷新折扣数据
		/// <summary>
		/// The fly animation finishing is its own event, so handlers can wait for it.
		/// </summary>
		Event_Send_Gift_Fly_Anim, // 发送飞行动画
		Event_Send_Gift_Fly_Anim_Finished, // 发送飞行动画结束
		Event_Refresh_Gift_Store_View, //  刷新礼包商店界面
		Event_Refresh_Gift_Store_Right_View, //  刷新礼包商店界面
		
		/// <summary>
		/// User gifts are set and cleared separately from the store list.
		/// </summary>
		CMD_Set_Entry_User_Gifts, // 设置玩家的礼品
		CMD_Show_Gift_Finish_Handle,
		CMD_Clear_User_Gifts,
		
		Event_Refresh_My_Gift_View, // 刷新我的礼品界面
		Event_Apply_Player_Change_Gift,

		CMD_Set_Send_Friend_Info, //设置发送好友信息
		
		CMD_Open_Store_Gift_Prop, // 打开礼包商店界面
		
		/// <summary>
		/// Both popups are tied to the first blind level.
		/// </summary>
		EVENT_OPEN_GIFT_POPUP_VIEW, //// 打开盲注1档礼包弹窗界面
		EVENT_OPEN_SALE_POPUP_VIEW, // 打开盲注1档礼包特惠界面
	}
}
