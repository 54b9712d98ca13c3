/*
 * Tutorial events: CMD values 0 to 3 are commands and EVENT values 4 to 12 are notifications,
 * numbered so the two ranges never overlap.
 */
namespace ObdaVel.RummyGuidance
{
    public enum RummyGuidanceEvent
    {
        CMD_ACTIVITE_PLAYER = 0,
        CMD_DRAW_POKER = 1,
        CMD_WINER_DECLARE = 2,
        CMD_OTHER_POST_POKER = 3,


        EVENT_SIT_DOWN = 4,
        EVENT_DEAL_CARDS = 5,
        EVENT_ACTIVITE_PLAYER = 6,
        EVENT_DRAW_POKER = 7,
        EVENT_POST_CARD = 8,
        EVENT_WINER_DECLARE = 9,
        EVENT_LOSER_DECLARE = 10,
        EVENT_GAME_OVER = 11,
        EVENT_FINISH_GET_AWARD = 12,
    }
}
