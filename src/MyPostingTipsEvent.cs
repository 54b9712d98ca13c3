/// <summary>
/// Shows or hides the table's posting tips while a popup covers the table.
/// </summary>
public enum MyPostingTipsEvent
{
    Show_Tips,
    Hide_Tips,
}
