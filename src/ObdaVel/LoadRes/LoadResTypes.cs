namespace ObdaVel.LoadRes
{
    /// <summary>
    /// Load progress of one prefab group (common, lobby or table).
    /// </summary>
    public enum LoadState
    {
        NONE,
        Loading,
        Loaded,
        UnLoad,
    }

    public enum LoadType
    {
        Async,
    }

    public enum LoadPriority
    {
        QueueUp,
    }

    /// <summary>
    /// Called once the last prefab of a ResProperty batch is loaded.
    /// </summary>
    public delegate void AllCompletedCallback();
}
