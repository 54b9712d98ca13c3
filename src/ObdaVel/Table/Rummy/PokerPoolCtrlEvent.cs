/*
 * Pool and deck ids: commands 0 and 1 request a draw and save point data, and events 2 to 11 drive
 * the pool, deck, dealer and chip pool views.
 */
namespace ObdaVel.Table.Rummy
{
    public enum PokerPoolCtrlEvent
    {
        CMD_APPLY_DRAW_CARD = 0,
        CMD_SAVE_POKER_POINT_DATA = 1,

        EVENT_PLAY_OPEN_FIRST_POOL_POKER_ANI = 2,
        EVENT_PLAY_CREATE_JOKER_POKER_ANI = 3,
        EVENT_CONFIRM_DEALER = 4,
        EVENT_UPDATE_DEALER = 5,
        EVENT_SHUFFLE_CARDS = 6,
        EVENT_UPDATE_POKER_POOL_VIEW = 7,
        EVENT_UPDATE_DECK_VIEW = 8,
        EVENT_UPDATE_CHIP_POOL_VIEW = 9,
        EVENT_SET_DRAW_POKER_ENABLE = 10,
        EVENT_SHOW_POKER_POOL_LIGHT_TIP = 11,
    }
}
