namespace ObdaVel.Lobby
{
    /// <summary>
    /// Hooks the message center's HTTP replies to the model (implemented by MsgCenterNetMsgProxy).
    /// </summary>
    public interface IMsgCenterNetMsgProxy
    {
        void Init();
    }
}
