namespace ObdaVel.Lobby
{
    /// <summary>
    /// Which panels the gift popup shows.
    /// </summary>
    public enum GiftPopUpType
    {
        Type_Store_Buy_Gift,
        Type_User_Show_Limit_Gift,
        Type_User_Show_Permanent_Gift,
        Type_Friend_Send_Gift,
        Type_Player_Send_Gift,
    }
}
