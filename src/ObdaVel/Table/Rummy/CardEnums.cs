/*
 * Small enums for rummy card handling: listen state, card size, interaction type, who discarded,
 * draw source and how the player discarded.
 */
namespace ObdaVel.Table.Rummy
{
    public enum CardListenState
    {
        /// <summary>
        /// DISABLE_DRAG_EVENT is a third plain value, not a flag bit, so listen states cannot be
        /// combined.
        /// </summary>
        DISABLE_LISTEN_EVENT = 0,
        ENAABLE_LISTEN_EVENT = 1,
        DISABLE_DRAG_EVENT = 2,
    }

    public enum CardProperty
    {
        BIG_CARD = 0,
        SMALL_CARD = 1,
    }

    public enum CardType
    {
        NORMAL = 0,
        SINGLECLICK = 1,
        DRAG = 2,
        DRAG_OUTOF_HANDPOKER = 3,
    }

    public enum CurPostPokerState
    {
        MYSELF = 0,
        OTHER = 1,
    }

    public enum DrawCardType
    {
        Deck = 0,
        PokerPool = 1,
    }

    public enum MySelfPostPokerType
    {
        SingleClick = 0,
        DoubleClick = 1,
        Drag = 2,
    }
}
