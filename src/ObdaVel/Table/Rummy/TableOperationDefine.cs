namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// Indexes into the object arrays that table events carry; each value is the index its name ends with.
    /// </summary>
    public enum TableOperationDefine
    {
        HAND_CARD_GET_COMB_INDEX_1 = 1,
        SHOWCHAT_INDEX_0 = 0,
        SHOWCHAT_INDEX_1 = 1,
        SHOWFACE_INDEX_0 = 0,
        SHOWFACE_INDEX_1 = 1,
        POST_POKER_ARGS_INDEX_0 = 0,
        POST_POKER_ARGS_INDEX_1 = 1,
        POST_POKER_ARGS_INDEX_2 = 2,
        POST_POKER_ARGS_INDEX_3 = 3,
        POST_POKER_ARGS_INDEX_4 = 4,
        GAME_RESULT_ARGS_INDEX_0 = 0,
        GAME_RESULT_ARGS_INDEX_1 = 1,
        POKER_POOL_ARGS_INDEX_0 = 0,
        POKER_POOL_ARGS_INDEX_1 = 1,
        POKER_POOL_ARGS_INDEX_2 = 2,
        POKER_POOL_ARGS_INDEX_3 = 3,
        POKER_POOL_ARGS_INDEX_4 = 4,
        HEAP_ARGS_INDEX_0 = 0,
        HEAP_ARGS_INDEX_1 = 1,
        HEAP_ARGS_INDEX_2 = 2,
        HEAP_ARGS_INDEX_3 = 3,
    }
}
