namespace ObdaVel.Lobby
{
    /// <summary>
    /// The offline activity's form data and submit state (implemented by OfflineActivityInfoModel).
    /// </summary>
    public interface IOfflineActivityInfoModel
    {
        void SetOfflineActivityInfoData(OfflineActivityInfoData offlineActivityInfoData);
        OfflineActivityInfoData GetOfflineActivityInfoData();
        void SetSubmitState(bool isCommited);
        bool GetSubmitState();
    }
}
