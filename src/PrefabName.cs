/*
 * Holds prefab names and resource folder paths for the login, lobby, Rummy, Gaple and common
 * screens as static fields. Most entries come as a folder path and a name, and every path field
 * here ends in a slash, so a name can follow it directly. Some names hold a {0} placeholder for
 * composite formatting, and two arrays collect names declared earlier in the class.
 */
using UnityEngine;

/// <summary>
/// Has no instance members; every field is static or const and is read through the type.
/// </summary>
public class PrefabName
{
	/// <summary>
	/// Static strings, unlike the const fields, are mutable fields read at run time, so reassigning
	/// one is seen by every later reader.
	/// </summary>
	public static string HandPokerPath = "Prefab/Rummy/UI/Poker/";
	public static string PokerUIName = "PokerUI";
    public static string SmallPokerUIName = "SmallPokerUI";
    public static string HandPokerGroupTipName = "HandPokerGroupTip";
    /// <summary>
    /// A const value is compiled into each caller, so changing it requires the callers to be
    /// rebuilt.
    /// </summary>
    public const string SprayGlodCoin = "GoldCoin";
    /// <summary>
    /// Same folder value as GoogleUpdateViewPatn, UpdateTipsViewPatn, AudioManagerPath and
    /// WizardPath.
    /// </summary>
    public const string DownloadViewPanelPath = "Prefab/Main/";
    public const string DownloadViewPanelName = "DownViewPanel";

    /// <summary>
    /// 谷歌提示升级界面
    /// </summary>
    public const string GoogleUpdateViewPatn = "Prefab/Main/";
    /// <summary>
    /// Its path field GoogleUpdateViewPatn holds the same folder as DownloadViewPanelPath.
    /// </summary>
    public const string GoogleUpdateViewName = "GoogleUpdatePanel";
    /// <summary>
    /// 退出游戏提示客户端更新
    /// </summary>
    public const string UpdateTipsViewPatn = "Prefab/Main/";
    /// <summary>
    /// UpdateTipsViewPatn above holds the same folder as the other Prefab/Main/ paths.
    /// </summary>
    public const string UpdateTipsViewName = "UpdateTipsPanel";
    /// <summary>
    /// Rummy_Pool_Path, just below, is one level above RummyPanelPath and the other Rummy UI
    /// folders.
    /// </summary>
    public static string Rummy_Pool_Name = "Rummy_Object_Pool";
    public static string Rummy_Pool_Path = "Prefab/Rummy/";
    /// <summary>
    /// The effect names that follow are bare names with no folder of their own.
    /// </summary>
    public static string Rummy_Effect_Path = "Prefab/Rummy/Effect/";
    public static string Head_Effect_Name = "EF_HeadCountDown";
    public static string EF_Joker = "EF_Joker";
    public static string EF_AfterDeclare = "EF_AfterDeclare";
    public static string EF_PokerTipOperated_Name = "EF_PokerTip_Operated";
    
    public static string EF_DeclarePoker_Name = "EF_DeclarePoker";
    public static string EF_HandCardGroupLight_Name = "EF_HandCardGroupLight";
    public static string EF_HandCardGroupDark_Name = "EF_HandCardGroupDark";
    /// <summary>
    /// Chat_Path is a subfolder of this folder.
    /// </summary>
    public static string ButtonControl_Path = "Prefab/Rummy/UI/ButtonControl/";
    public static string MenuList_Name = "MenuList";
    public static string ChestList_Name = "ChestList";
    public static string FinalReport_Name = "FinalReport";
    public static string FinalReportDetailInfo_Name = "FinalReportDetailInfo";
    /// <summary>
    /// Sits under the Rummy UI folder, like ButtonControl_Path and Table_Playerinfo_Dlg_Path.
    /// </summary>
    public static string FinalReport_Path = "Prefab/Rummy/UI/FinalReport/";
    public static string Chat_Path = "Prefab/Rummy/UI/ButtonControl/Chat/";
    public static string Communication_Name = "Communication";
    public static string ChatQuickLanguageName = "Chat";


    public static string Table_Myself_Playerinfo_Dlg_Name = "PlayerInformation_Myself";
    public static string Table_Other_Playerinfo_Dlg_Name = "PlayerInformation_Others";
    public static string Table_Playerinfo_Dlg_Path = "Prefab/Rummy/UI/PlayerInfo/";
    public static string Prop_Anim_Path = "Prefab/Rummy/UI/InteractiveProp/";
    /// <summary>
    /// Holds a {0} placeholder; with 1 through 6 it yields the values of the six names below, which
    /// are written out in full and so do not follow a change to this pattern.
    /// </summary>
    public static string Prop_Ani_Name = "daoju-{0}";
    public static string Prop_Bomb_Anim = "daoju-1";
    public static string Prop_Tomato_Anim = "daoju-2";
    public static string Prop_Rose_Anim = "daoju-3";
    public static string Prop_Beer_Anim = "daoju-4";
    public static string Prop_Kiss_Anim = "daoju-5";
    public static string Prop_Bucket_Anim = "daoju-6";
    public static string Prop_Anim = "PropAnim";
    /// <summary>
    /// Static field initializers run in textual order, so this array must stay below the seven
    /// names it lists; moved above them, it would hold nulls. Its order differs from the numeric
    /// order of the names.
    /// </summary>
    public static string[] Prop_Anim_Array = new string[] { Prop_Beer_Anim, Prop_Bomb_Anim, Prop_Bucket_Anim, Prop_Kiss_Anim, Prop_Rose_Anim, Prop_Tomato_Anim, Prop_Anim };

    public static string TableAddFriend_Name = "TableAddFriend";
    public static string TableAddFriend_Path = "Prefab/Rummy/UI/Friend/";



    public static string PersonalCenter_Path = "Prefab/Lobby/UI/PersonalCenter/";
    public static string PersonalCenter_Name = "PersonalCenter";

    public static string FreeListChip_Path = "Prefab/Lobby/UI/FreeChips/";
    public static string FreeListChip_Name = "FreeChipList";

    /// <summary>
    /// The activity center list and item names are numbered 1, 2 and 5; each list name has an item
    /// name with the same number.
    /// </summary>
    public static string Activity_Center_Stage_Name = "List_Type_1";
    public static string Activity_Center_Stage_Item_Name = "Type_Item_1";

    public static string Activity_Center_Describe_Name = "List_Type_2";
    public static string Activity_Center_Describe_Item_Name = "Type_Item_2";

    public static string Activity_Center_Summary_Name = "List_Type_5";
    public static string Activity_Center_Summary_Item_Name = "Type_Item_5";


    public static string Activity_Center_Left_Tab_Item_Name = "Left_Tab_Item";

    /// <summary>
    /// Activity_Center_Path, just below, shares its Prefab/Lobby/UI/ prefix with most lobby
    /// folders.
    /// </summary>
    public static string Activity_Center_Name = "ActivityCenter";
    public static string Activity_Center_Path = "Prefab/Lobby/UI/ActivityCenter/";
    /// <summary>
    /// Gaple model folder, a sibling of the Gaple UI folders further down.
    /// </summary>
    public static string FallPokerAreaPath = "Prefab/Gaple/Model/";
    public static string FallPokerAreaName = "FallPokerArea";


    public static string Friends_System_Prefab_Name = "FriendsSystem";
    public static string Friends_System_Path = "Prefab/Lobby/UI/FriendsSystem/";

    /// <summary>
    /// Friend_Pop_Info_Name, Version_Update_Name and CDKey_Verification_Name have no path field of
    /// their own in this class.
    /// </summary>
    public static string Friend_Pop_Info_Name = "FriendsInfoPop";

    public static string Setting_Center_Name = "SettingCenter";
    public static string Setting_Center_Path = "Prefab/Lobby/UI/SettingCenter/";

    public static string Version_Update_Name = "VersionUpdate";


    public static string CDKey_Verification_Name = "CD_Key_Pop";

    public static string Sign_In_Panel_Name = "SignAward";
    public static string Sign_In_Panel_Path = "Prefab/Lobby/UI/SignAward/";


    public static string FeedbackCenter_Path = "Prefab/Lobby/UI/FeedbackCenter/";
    public static string FeedbackCenter_Name = "FeedbackCenter";

    /// <summary>
    /// Same folder value as FeedbackCenter_Path; the two names differ only by the _Window suffix.
    /// </summary>
    public static string FeedbackCenterWindow_Path = "Prefab/Lobby/UI/FeedbackCenter/";
    public static string FeedbackCenterWindow_Name = "FeedbackCenter_Window";


    public static string Rank_Path = "Prefab/Lobby/UI/Runking/";
    public static string Rank_Name = "Ranking";
    public static string Rank_PlayerInfo_Name = "Ranking_Player_Information";

    /// <summary>
    /// The two number names below hold a {0} placeholder, and one adds a No_Unit segment before it.
    /// </summary>
    public static string RoonList_Name = "Room_List";
    public static string RoonListNumberName = "Big_Number_{0}";
    public static string RoonListNoUinitNumberName = "Big_Number_No_Unit_{0}";
    public static string RoonList_Path = "Prefab/Lobby/UI/RoomList/";

    public static string Login_Award_Name = "LoginAward";
    public static string Login_Award_Path = "Prefab/Lobby/UI/LoginAward/";

    /// <summary>
    /// The store name and the three item names after it share this single folder field.
    /// </summary>
    public static string Store_Path = "Prefab/Lobby/UI/Store/";
    public static string Store_Name = "StoreSystem";
    public static string Store_Tree_Item_Name = "ItemContainer";
    public static string Store_Merchant_Item_Name = "MerchantItem";
    public static string Store_History_Item_Name = "PurchaseRecord";

    public static string Message_Center_Name = "MessageCenter";
    public static string Message_Center_Path = "Prefab/Lobby/UI/MessageCenter/";

    /// <summary>
    /// The gift names up to GiftStore_SalePopup_Name follow this single folder field.
    /// </summary>
    public static string Gift_Store_Path = "Prefab/Lobby/UI/GiftStore/";
    public static string Gift_Store_Name = "Gift_Store";
    public static string Gift_Type_Name = "Panel_Left";
    public static string Gift_Item_Name = "Panel_Gift";

    public static string Gift_Image_Name = "FlyGiftImage";

    public static string GiftStore_Popup_Name = "GiftStorePopup";
    public static string GiftStore_Popup_Gift_Time_Item = "giftTimeItem";

    public static string GiftStore_SalePopup_Name = "GiftStore_Sell";

    /// <summary>
    /// No path field of its own in this class.
    /// </summary>
    public static string KeyPad_Name = "KeyPad";

    public static string Offline_Activity_Path = "Prefab/Lobby/UI/OfflineActivity/";
    public static string Offline_Activity_Name = "OfflineActivity";
    public static string Offline_Activity_Info_Name = "OfflineActivityInfo";

    public static string Regist_Award_Name = "RegistAward";
    public static string Regist_Award_Path = "Prefab/Lobby/UI/RegistAward/";

    /// <summary>
    /// Lobby_Pool_Path has the same value as LobbyPanelPath.
    /// </summary>
    public static string Lobby_Pool_Name = "Lobby_Object_Pool";
    public static string Lobby_Pool_Path = "Prefab/Lobby/UI/";

    public static string BankruptDiscount_Name = "BankruptDiscount";
    public static string BankruptMerchantItem_Name = "BankruptMerchantItem";
    public static string BankruptDiscount_Path = "Prefab/Lobby/UI/BankruptDiscount/";

    /// <summary>
    /// Diamond Winner folder; the names after it have no separate path field.
    /// </summary>
    public static string Diamond_Winner_Path = "Prefab/Lobby/UI/DiamondWinner/";
    public static string Diamond_Winner_Name = "DiamondWinner";
    public static string Diamond_Winner_Help_Name = "Diamond_Help";
    public static string Diamond_Winner_Reward_Record_Name = "RewardRecord";
    public static string Reward_NormalSuccess_Name = "Reward_Normal_Success";

    /// <summary>
    /// First_pay_Path and RegistPacks_Path are separate lobby folders, each with its own name
    /// field.
    /// </summary>
    public static string First_Pay_Name = "First_Pay";
    public static string First_pay_Path = "Prefab/Lobby/UI/Frist_Pay/";
    public static string RegistPacks_Path = "Prefab/Lobby/UI/RegistPacks/";

    public static string RegistPacks_Name = "RegistPacks";

    /// <summary>
    /// Help_PopUp_Imbalan_Path and UpgradePop_Up_Path hold this same value.
    /// </summary>
    public static string Common = "Prefab/Common/";
	public static string Common_Tips_Name = "CommonTips";
    public static string Help_PopUp_Name = "HelpPopUp";
    public static string Common_PopUp_Name = "CommonPopUp";
    public static string Help_PopUp_Imbalan_Path = "Prefab/Common/";
    public static string Common_PopUp_Imbalan_Name = "PopupTips_Common_L";

    public static string Loading_Prefab_Name = "LoadingController";
    public static string Picture_Loading_Name = "Picture_Loading";
    public static string CommonAwardDlg = "CommonAwardDlg";
    public static string CommonReAwardBox = "CommonReAwardBox";
    /// <summary>
    /// Built from Common_Tips_Name, declared above, so textual initialization order gives it the
    /// real value; names added to it must be declared above it.
    /// </summary>
    public static string[] None_Panel_Common_Res_Array = new string[] {
		Common_Tips_Name,
    };

    public static string UpgradePop_Up_Name = "UpgradePop_Up";
    public static string UpgradePop_Up_Path = "Prefab/Common/";

    /// <summary>
    /// Top-level panels, each a path and name pair: lobby, Rummy, Rummy guidance, login and audio
    /// manager.
    /// </summary>
    public static string LobbyPanelPath = "Prefab/Lobby/UI/";
    public static string LobbyPanelName = "Lobby_Panel";

    public static string RummyPanelPath = "Prefab/Rummy/UI/";
    public static string RummyPanelName = "Rummy_Panel";

    public static string RummyGuidancePanelPath = "Prefab/RummyGuidance/UI/";
    public static string RummyGuidancePanelName = "Rummy_Guidance_Panel";

    public static string LoginPanelPath = "Prefab/Login/";
    public static string LoginPanelName = "LoginPanel";

    public static string AudioManagerPath = "Prefab/Main/";
    public static string AudioManagerName = "AudioManager";


    /// <summary>
    /// Gaple UI folders; ChipsModelPath below holds the same value as ChipsAdjustPath.
    /// </summary>
    public static string PokersUiPath = "Prefab/Gaple/UI/Poker/";
    public static string PokersUiName = "PokersUI";

    public static string ChipsAdjustPath = "Prefab/Gaple/UI/Chip/";
    public static string ChipsAdjustName = "Chips_adjustion";

    public static string AddFriendsPath = "Prefab/Gaple/UI/Friends/";
    public static string AddFriendsName = "Add_Friends";

    /// <summary>
    /// Same folder value as DownloadViewPanelPath.
    /// </summary>
    public static string WizardPath = "Prefab/Main/";
    public static string WizardName = "NewbieGuide";

    public static string ChipsModelName = "ChipModel";
    public static string ChipsModelPath = "Prefab/Gaple/UI/Chip/";

    public static string TableGuiderName = "TableGuider";
    public static string OutCardArrowName = "Novice_Guide_Arrow";
    /// <summary>
    /// Subfolder of the common folder shared by TableGuiderName and OutCardArrowName.
    /// </summary>
    public static string TableGuiderPath = "Prefab/Common/Novice_Guide/";

    public static string Tip_ThisRoomName = "Tip_ThisRoom";
    /// <summary>
    /// Same value as RoonList_Path.
    /// </summary>
    public static string Tip_ThisRoomPath = "Prefab/Lobby/UI/RoomList/";

    public static string PayGift_Name = "PayGift";
    /// <summary>
    /// Lobby UI folder for PayGift_Name.
    /// </summary>
    public static string PayGift_Path = "Prefab/Lobby/UI/PayGift/";
}
