using GG_HallMsg;

namespace ObdaVel.DCenter
{
    /// <summary>
    /// Hands each common notice from the hall to the listeners of its notice type.
    /// </summary>
    public interface IDCenterCommonNotifyMgr
    {
        void Init();
        void NotifyCommonEvent(GG_UserCommNotifyRequest request);
    }
}
