/*
 * Button control ids for the rummy table with explicit codes: CMD values 0 to 5 come from button
 * actions, and EVENT values 6 to 21 drive button views.
 */
namespace ObdaVel.Table.Rummy
{
    public enum ButtonCtrlEvent
    {
        CMD_APPLY_DROP = 0,
        CMD_APPLY_DECLARE = 1,
        CMD_SORT_HANDCARDS = 2,
        CMD_SHOW_DROP_POP = 3,
        CMD_CLICK_DISCARD_BTN = 4,
        CMD_CLICK_DECLARE_BTN = 5,

        /// <summary>
        /// EVENT values start at 6, right after the last CMD, so adding a command means renumbering
        /// every event below.
        /// </summary>
        EVENT_SHOW_DROP_BTN = 6,
        EVENT_SHOW_CHANGE_ROOM_BTN = 7,
        EVENT_HIDE_DROP_BTN = 8,
        EVENT_SHOW_MENU_BTN = 9,
        EVENT_SHOW_DECLARE_BTN = 10,
        EVENT_ENABLE_COLLATING_BTN_EVENT = 11,
        EVENT_VISIBLE_DROP_BTN = 12,
        EVENT_UPDATE_CHEST_BOX_ANI_STATE = 13,
        EVENT_SHOW_COLLATING_BTN = 14,
        EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP = 15,
        EVENT_SHOW_BANKRUPT_DISCOUNT_BTN = 16,
        EVENT_SHOW_CLICK_DISCARD_BTN = 17,
        EVENT_AUTO_CLICK_DECLARE_BTN = 18,
        EVENT_SELECT_CARD_NUM = 19,
        EVENT_CLICK_GROUP_BTN = 20,
        EVENT_SHOW_GROUP_BTN = 21,
    }
}
