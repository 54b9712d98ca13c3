namespace ObdaVel.Lobby
{
    /// <summary>
    /// A lobby pop-up waits for its check, is then ready to show, and is finished once shown or
    /// not needed.
    /// </summary>
    public enum PopViewState
    {
        State_Waiting,
        State_Ready,
        State_Finished,
    }
}
