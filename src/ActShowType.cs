/// <summary>
/// The layout an activity page uses, as the activity's "atype" gives it; 0 is the description.
/// </summary>
public enum ActShowType
{
    Describe = 0,
    Stage = 1,
    Summary = 2,
    Rank = 3,
    Advertise = 4,
}
