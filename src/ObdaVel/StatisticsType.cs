namespace ObdaVel
{
    /// <summary>
    /// What a StatisticsCountData task counts.
    /// </summary>
    public enum StatisticsType
    {
        TYPE_OF_DEFAULT,
        TYPE_OF_PALY_GAME,
        TYPE_OF_WIN_GAME,
    }
}
