namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// Card suits under the values of Poker.PokerColor: spades 1, hearts 2, clubs 3, diamonds 4.
    /// </summary>
    public enum CardColor
    {
        HeiTao = 1,
        HongTao = 2,
        MeiHua = 3,
        FangKuai = 4,
    }
}
