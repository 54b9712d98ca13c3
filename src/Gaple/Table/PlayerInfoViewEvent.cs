
/*
 * Declares player info view events and tip types; WaitForOthersDeclare has no explicit value, so
 * it follows 1 and becomes 2.
 */
namespace Gaple.Table
{
    public enum PlayerInfoViewEvent
    {
        CMD_ChangeRoom_Btn_Callback = 0,
        Event_Update_ChangeRoom_Visible,
    }
    public enum PlayerInfoTipsType
    {
        WaitForNextRound = 0,
        DealerPostCardTips = 1,
        WaitForOthersDeclare,
        WaitNextRoundOutOfGame = 3
    };
}
