/// <summary>
/// A ranked player's state, as the rank list gives it.
/// </summary>
public enum ERankUserStatus
{
    OFFLINE = 0,
    ONLINE = 1,
    PLAYING = 2,
}
