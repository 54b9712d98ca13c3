namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the friend system's replies to its models (implemented by FriendSystemNetMsgProxy).
    /// </summary>
    public interface IFriendSystemNetMsgProxy
    {
        void Init();
    }
}
