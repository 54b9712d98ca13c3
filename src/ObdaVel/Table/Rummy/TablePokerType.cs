namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// PokerPool is the discard pile and PokerHeap the face-down deck.
    /// </summary>
    public enum TablePokerType
    {
        PokerPool = 0,
        PokerHeap = 1,
    }
}
