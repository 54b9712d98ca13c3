using System.Collections.Generic;
using ObdaVel.DiamondWinner;

/// <summary>
/// The diamond winner's exchange records (implemented by DianmondWinnerExchangeRewardRecordModel).
/// </summary>
public interface IDianmondWinnerExchangeRewardRecordModel
{
    void SetAllRewardRecord(List<DianmondWinnerExchangeRewardRecordData> data);
    List<DianmondWinnerExchangeRewardRecordData> GetAllRewardRecord();
    DianmondWinnerExchangeRewardRecordData GetOneRewardRecordByIndex(int index);
}
