/// <summary>
/// Area tag written at the head of a TFDebugLog line.
/// </summary>
public enum TFDebugFilter
{
    FILTER_LOBBY,
}
