/*
 * Keeps the full list of exchange records and returns either the whole list or one entry by
 * position.
 */
using System.Collections.Generic;
using Gaple;
using ObdaVel.DiamondWinner;

public class DianmondWinnerExchangeRewardRecordModel : IDianmondWinnerExchangeRewardRecordModel
{
    //全部的兑换记录
    private List<DianmondWinnerExchangeRewardRecordData> m_allData = new List<DianmondWinnerExchangeRewardRecordData>();

    public DianmondWinnerExchangeRewardRecordModel()
    {
    }

    public void SetAllRewardRecord(List<DianmondWinnerExchangeRewardRecordData> data)
    {
        m_allData = data;
    }

    public List<DianmondWinnerExchangeRewardRecordData> GetAllRewardRecord()
    {
        return m_allData;
    }

    public DianmondWinnerExchangeRewardRecordData GetOneRewardRecordByIndex(int index)
    {
        // An index outside 0..Count-1 returns null instead of throwing, so callers must check the
        // result.
        if (index < 0 || index >= m_allData.Count)
        {
            return null;
        }

        return m_allData[index];
    }
}
