namespace ObdaVel.Lobby
{
    /// <summary>
    /// Drives the pay-gift activity (implemented by PayGiftActivityController).
    /// </summary>
    public interface IPayGiftActivityController
    {
        void Init();
        void SendGetActivityDataReq();
    }
}
