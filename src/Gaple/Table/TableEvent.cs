/*
 * String keys for table events: showing, hiding and tip-highlighting hand cards at two levels,
 * clearing the player-info, seat, hand-card and pile views, updating the dealer position and
 * dealing.
 */
namespace Gaple.Table
{
    public class TableEvent
    {

        //mid hilight
        public const string SHOW_HAND_POKER_ADV_LIGHT = "SHOW_HAND_POKER_ADV_LIGHT";
        public const string SHOW_HAND_POKER_MID_LIGHT = "SHOW_HAND_POKER_MID_LIGHT";
        public const string HIDE_HAND_POKER_LIGHT = "HIDE_HAND_POKER_LIGHT";

        //mid tips
        public const string HILIGHT_HAND_POKER_MID_TIPS = "HILIGHT_HAND_POKER_MID_TIPS";
        public const string HILIGHT_HAND_POKER_ADV_TIPS = "HILIGHT_HAND_POKER_ADV_TIPS";
        public const string DIS_HILIGHT_HAND_POKER_TIPS = "DIS_HILIGHT_HAND_POKER_TIPS";

        /// <summary>
        /// The dispatcher matches on these exact strings, so each value must differ from every
        /// other event key that shares its dispatcher.
        /// </summary>
        public const string EVENT_CLEAR_PLAYERINFO_VIEW = "EVENT_CLEAR_PLAYERINFO_VIEW";
        public const string EVENT_UPDATE_DEALER_POSITION = "EVENT_UPDATE_DEALER_POSITION";
        public const string EVENT_CLEAR_SEAT_VIEW = "EVENT_CLEAR_SEAT_VIEW";
        public const string EVENT_DEAL_CARDS = "EVENT_DEAL_CARDS";
        public const string EVENT_CLEAR_HANDCARD_VIEW = "EVENT_CLEAR_HANDCARD_VIEW";
        public const string EVENT_CLEAR_POKER_POOL_VIEW = "EVENT_CLEAR_POKER_POOL_VIEW";
    }
}
