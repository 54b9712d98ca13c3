namespace ObdaVel.DCenter
{
    /// <summary>
    /// How the player last asked to enter a table. Other is 0, so the value before any request
    /// is Other.
    /// </summary>
    public enum EnterRoomType
    {
        Other = 0,
        AutoMatch,
        BlindMatch,
        LoginGobackLastRoom,
    }
}
