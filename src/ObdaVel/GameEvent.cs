namespace ObdaVel
{
    /// <summary>
    /// Room list events dispatched on the context dispatcher.
    /// </summary>
    public enum GameEvent
    {
        EVENT_ROOMLIST_PLAYER_COUNT_UPDATED,
        EVENT_SEARCH_ROOM_RESP,
    }
}
