/// <summary>
/// The diamond winner's level tabs; they start at 0, so room level n is item type n - 1.
/// </summary>
public enum DiamondMainItemType
{
    Junior = 0,
    Intermediate = 1,
    Senior = 2,
}
