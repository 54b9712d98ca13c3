using UnityEngine;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Opens and closes the pooled dialog views (implemented by DialogPoolManager).
    /// </summary>
    public interface IDialogPoolManager
    {
        void InitPanelState();
        void InitCommon();
        void InitHall();
        void InitRummy();
        void Destroy();
        GameObject OpenView(PoolViewType type);
        void CloseView(PoolViewType type);
        DialogExitCallBack dialoExitCallBack { get; set; }
    }
}
