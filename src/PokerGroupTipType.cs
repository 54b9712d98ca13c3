/// <summary>
/// The colour of the tip shown under a hand card group: green a valid group, red an invalid one, yellow a marked user group.
/// </summary>
public enum PokerGroupTipType
{
    None = 0,
    Green = 1,
    Red = 2,
    Yellow = 3,
}
