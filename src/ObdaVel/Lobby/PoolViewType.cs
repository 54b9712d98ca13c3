/*
 * Lists the dynamically loaded prefab views in common, hall and table sections, each bracketed by
 * _Start and _End markers with a _PreInstantiate marker inside; Finish closes the list.
 */
namespace ObdaVel.Lobby
{
	/// <summary>
	/// 处理动态加载的预制体View
	/// </summary>
	public	enum PoolViewType
	{
		/// <summary>
		/// No value is set explicitly, so Common_Start is 0, and adding or moving any member
		/// renumbers every member after it.
		/// </summary>
		Common_Start,
		
		Feedback_View,
		FeedbackCenter_Window_View,
		
		SignAward_View,
		RegisterPacks_View,
		RegisterAward_View,
		
		LoginAward_View,
		
		Activity_View,
		Message_View,
		
		Store_View,
		Store_History_View,
		
		// 预实例化的对象
		Common_PreInstantiate,
		
		HelpPop_View,
		Friend_View,
		CDKey_View,
		Bankrupt_Discount_View,
		PayGift_View,
		DiamondWinner_View,
		FirstPay_View,
		
		Gift_Popup_View,
		Gift_Sale_Popup_View,
		
		KeyPad_View,
		
		Common_End,
		
		Hall_Start,
		Hall_PreInstantiate,
		
		RoomList_View,
		
		Personal_View,
		SettingCenter_View,
		Rank_View,
		Rank_PlayerInfo_View,
		OfflineActivity_View,
		OfflineActivityInfo_View,

		Hall_End,
		Table_Start,
		
		PlayerInfo_Self_View,
		PlayerInfo_Other_View,
		
		Table_PreInstantiate,
		
		Communicaton_View,
		ChestList_View,
		
		FinalReport_View,
		FinalReportDetailInfo_View,
		
		MenuList_View, 
		
		Table_End,
		
		Finish,
	}
}
