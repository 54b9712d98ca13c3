namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the rank replies to the rank model (implemented by RankNetMsgProxy).
    /// </summary>
    public interface IRankNetMsgProxy
    {
        void Init();
    }
}
