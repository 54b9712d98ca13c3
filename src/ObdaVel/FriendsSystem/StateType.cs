namespace ObdaVel.FriendsSystem
{
    /// <summary>
    /// The "online_status" values of a friend who is at a table (1 is the lobby, 0 offline).
    /// </summary>
    public enum StateType
    {
        musterPlay = 2,
        sngPlay = 3,
    }
}
