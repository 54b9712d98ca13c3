namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the gift store's replies to the gift models (implemented by GiftStoreNetMsgProxy).
    /// </summary>
    public interface IGiftStoreNetMsgProxy
    {
        void Init();
    }
}
