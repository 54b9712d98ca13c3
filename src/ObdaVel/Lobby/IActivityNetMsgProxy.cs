namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the activity replies to the activity model (implemented by ActivityNetMsgProxy).
    /// </summary>
    public interface IActivityNetMsgProxy
    {
        void Init();
    }
}
