/// <summary>
/// The table's interactive props; the values 1 to 6 are the digits ending a prop's name and the
/// keys of the prop cost config.
/// </summary>
public enum PropType
{
    Bomb = 1,
    Beer = 2,
    Kiss = 3,
    Bucket = 4,
    Rose = 5,
    Tomato = 6,
}
