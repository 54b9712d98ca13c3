/// <summary>
/// The kind of a reward, as the servers' reward "type" gives it.
/// </summary>
public enum CommonRewardType
{
    Chip = 1,
    Prop = 2,
    Gift = 3,
    Card = 4,
    Kind = 5,
}
