/// <summary>
/// The game's sounds. AudioClipController maps each to its clip, and loads a clip by the member's
/// name from Audio/ when none is assigned, so the names are the clip names.
/// </summary>
public enum AudioType
{
    None = 0,

    Common_Click,
    Common_Click_Big,
    Common_ClosePopWindow,
    Common_DeleteItem,
    Common_EruptChips,
    Common_GetChips,
    Common_LoginAwardRoll,
    Common_OpenAwardPop,
    Common_OpenPopWindow,
    Common_SwitchTabBtn,
    Common_Upgrade,

    Login_LoginBtnClick,

    Table_AddFriend,
    Table_AddFriendComplete,
    Table_Beer,
    Table_Bomb,
    Table_Bucket,
    Table_ChestBoxPop,
    Table_CreatJoker,
    Table_DealCards,
    Table_DeclarePokerPoker,
    Table_Drop,
    Table_EnterRoom,
    Table_FinalReport_Lose,
    Table_FinalReport_Win,
    Table_FlopFirstPoker,
    Table_GameBegin,
    Table_GetPoker,
    Table_Kiss,
    Table_PostPoker,
    Table_PostPokerTip,
    Table_Rose,
    Table_TimeDowm,
    Table_Tomato,
    Table_WinnerPop,
}
