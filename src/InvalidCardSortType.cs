/// <summary>
/// How the cards of the invalid group are ordered. ByPoint is the name GG_Combination reads for SortByPoint.
/// </summary>
public enum InvalidCardSortType
{
    SortByPoint = 0,
    SortByColor = 1,
    ByPoint = SortByPoint,
}
