namespace ObdaVel.Lobby
{
    /// <summary>
    /// Called with the type of a pooled dialog when it exits.
    /// </summary>
    public delegate void DialogExitCallBack(PoolViewType type);
}
