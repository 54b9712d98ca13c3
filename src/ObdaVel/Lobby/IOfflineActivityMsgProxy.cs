namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the offline activity replies to its models (implemented by OfflineActivityMsgProxy).
    /// </summary>
    public interface IOfflineActivityMsgProxy
    {
        void Init();
    }
}
