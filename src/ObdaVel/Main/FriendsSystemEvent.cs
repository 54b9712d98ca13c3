namespace ObdaVel.Main
{
	public enum FriendsSystemEvent
	{
		/// <summary>
		/// Apply commands send the request. The change-state commands that follow record whether
		/// that request is still pending.
		/// </summary>
		CMD_APPLY_FRIENDS_INFO,//*发送请求好友信息的command
		CMD_APPLY_DELETE_FRIEND, //*发送请求删除好友的command
		CMD_APPLY_DELETE_FRIEND_MSG ,//发送请求删除好友消息的command
		
		CMD_CHANGE_DELETE_FRIEND_STATE ,//*更改删除好友申请的状态
		CMD_CHANGE_DELETE_FRIEND_MSG_STATE ,//*更改删除好友消息申请的状态
		EVENT_SHOW_FRIENDS_PANEL,//*显示好友面板
		EVENT_REFRESH_FRIENDS_LIST,//*刷新好友列表
		/// <summary>
		/// Add and delete success events should trigger a list refresh.
		/// </summary>
		EVENT_ADD_FRIEND_SUCESS,//*添加好友成功
		EVENT_DELE_FRIEND_SUCESS,//*删除好友成功
		EVENT_SHOW_FRIENDS_MSG_LIST ,//*显示好友消息列表
		EVENT_SHOW_FRIENDS_LIST,//*显示好友列表
		EVENT_REFRESH_FRIENDS_MSG_LIST,//*刷新好友消息列表
		EVENT_DELE_FRIEND_MSG_SUCESS ,//*删除好友消息成功
		/// <summary>
		/// Refreshes the red point on a tab after its list changes.
		/// </summary>
		EVENT_REFRESH_TAB_RED_POINT ,//*刷新切换页签的小红点
		EVENT_SHOW_DATA_LOADING, // 显示请求数据过程中的loading画面
	}
}
