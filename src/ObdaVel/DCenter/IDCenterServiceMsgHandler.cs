namespace ObdaVel.DCenter
{
    /// <summary>
    /// Listens to the hall connection's events and notices once Init has run.
    /// </summary>
    public interface IDCenterServiceMsgHandler
    {
        void Init();
    }
}
