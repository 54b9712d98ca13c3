/*
 * Activity center events: CMD_ members request work such as list data or red-point checks, and
 * Event_ members report responses or drive view refreshes, popups and closing.
 */
namespace ObdaVel.Main
{
	/// <summary>
	/// 活动中心 事件档案
	/// </summary>
	public enum ActivityCenterEvent
	{
		CMD_Request_List_Data,
		CMD_Request_Hide_New,
		CMD_Award_Btn_Callback,
		CMD_Check_Red_Point,
		CMD_Opened_View,
		
		Event_Response_Activity_List,
		Event_Set_Select_Tab,
		Event_Refresh_View,
		Event_Refresh_Task_Item,
		Event_Close_View,
		Event_Appear_Pop_NoCancel_Event,
		Event_Special_Appear_Pop_Custom_Event,
		Event_Check_Activity_Play_Poker_Progress_Data,
		Event_Response_Activity_Hide_New,
	}

}
