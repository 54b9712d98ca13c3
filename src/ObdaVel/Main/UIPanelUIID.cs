/*
 * Gives each UI view an explicit ID so values do not shift when members are added; C# IDs start at
 * CSharp_Used_Begin, which is 0, and Lua IDs start at Lua_Used_Begin, which is 10000.
 */
namespace ObdaVel.Main
{
	/// <summary>
	/// UI界面ID
	/// </summary>
	public enum UIPanelUIID
	{
		CSharp_Used_Begin = 0,

		Feedback_View = 2, 
		FeedbackCenter_Window_View = 3, 
		SignAward_View = 4,
		RegisterAward_View = 5,
		LoginAward_View = 6, //登录奖励
		HelpPop_View = 7, 
		Activity_View = 8,
		Store_View = 9,
		Store_History_View = 10,
		RoomList_View = 14,
		Friend_View = 15,
		Message_View = 16,
		Personal_View = 17, 
		SettingCenter_View = 18,
		Rank_View = 19, // 排行榜
		PlayerInfo_Self_View = 22, // 自己
		PlayerInfo_Other_View = 23, // 他人
		
		Lua_Used_Begin = 10000,
	}

}
