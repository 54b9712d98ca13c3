/*
 * Table control ids grouped by purpose: leaving or entering rooms, clearing and restoring pop
 * views and buttons, room matching, resetting sub-views, then table init steps.
 */
namespace ObdaVel.Table
{
    public enum TableCtrlEvent
    {
        CMD_APPLY_TRY_CHANGE_ROOM = 0,
		CMD_GO_BACK_TO_LOBBY = 1,
        CMD_ENTER_GAME = 2,
        CMD_SHOW_QUIT_ROOM_POP = 3,

        EVENT_CLEAR_BUTTON_VIEWS    = 4,
        EVENT_REMOVE_TABLE_POP_VIEWS = 5,
        EVENT_HIDE_TABLE_POP_VIEWS  = 6,
        EVENT_RESTORE_TABLE_POP_VIEWS = 7,

        EVENT_FLUSH_ROOM_INFO_COMPLETE = 8,
        EVENT_RETRY_MATCH_ROOM      = 9,
        EVENT_SWITCH_ROOM = 10,
        
        EVENT_CLEAR_PLAYERINFO_VIEW = 11,
        EVENT_CLEAR_HANDCARD_VIEW = 12,
        EVENT_CLEAR_POKER_POOL_VIEW = 13,
        EVENT_CLEAR_SEAT_VIEW = 14,
        EVENT_RESET_SEAT_VIEW = 15,
        
        /// <summary>
        /// Commands resume at 16 after the event block, so CMD and EVENT values share one number
        /// space.
        /// </summary>
        CMD_START_TO_ENTER_TABLE_INIT = 16,
        CMD_ENTER_TABLE_INIT_INFO_COMPLETE = 17,
        
        CMD_START_TABLE_PANEL_MANAGER = 18,
        
    }
}
