namespace ObdaVel.Lobby
{
    /// <summary>
    /// Who a bought gift is for.
    /// </summary>
    public enum GiftBuyType
    {
        Type_Buy_To_Self,
        Type_Buy_To_Friend,
        Type_Buy_To_Other,
        Type_Buy_To_All_Table,
        Buy_Table_Self,
    }
}
