namespace ObdaVel.Lobby
{
    /// <summary>
    /// The offline activity data (implemented by OfflineActivityModel).
    /// </summary>
    public interface IOfflineActivityModel
    {
        void SetOfflineActivityData(OfflineActivityData offlineActivityData);
        OfflineActivityData GetOfflineActivityData();
    }
}
