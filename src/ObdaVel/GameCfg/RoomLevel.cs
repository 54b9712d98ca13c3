namespace ObdaVel.GameCfg
{
    /// <summary>
    /// Room levels as the room config's "type" gives them; they start at 1, so a tab index i is
    /// level i + 1.
    /// </summary>
    public enum RoomLevel
    {
        Level_1 = 1,
        Level_2 = 2,
        Level_3 = 3,
    }
}
