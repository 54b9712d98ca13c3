
/*
 * Declares seat view events numbered 0 to 10 in declaration order, and a two-value SeatedState
 * whose Unseated is 0 and thus the default.
 */
namespace Gaple.Table
{
    public enum SeatViewEvent
    {
        CMD_CHANGESEAT_ANIM_FINISHED,
        EVENT_UPDATE_USERINFO,
        Active_Player_Event,
        Auto_Standup_Event,
        Close_Play_Active_CountDown_Event,
        Head_Clicked_Event,
        Sit_Down_Event,
        Update_Card_Player_Event,
        Update_Player_Watch_State,
        Update_Poker_Num_Event,
        Update_Scoring_Timer_Event,
    }
    public enum SeatedState
    {
        Unseated = 0,
        Seated,
    }
}
