/// <summary>
/// The client language as MainConfig's "language_v" gives it.
/// </summary>
public enum LanType
{
    LAN_TYPE_EN = 1,
}
