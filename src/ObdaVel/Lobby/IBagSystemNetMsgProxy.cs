namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the bag's HTTP replies to the gift models (implemented by BagSystemNetMsgProxy).
    /// </summary>
    public interface IBagSystemNetMsgProxy
    {
        void Init();
    }
}
