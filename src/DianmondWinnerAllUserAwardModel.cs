/*
 * Holds the all-user award data; the setter swaps in the caller's object, and the getter returns
 * that same reference, not a copy.
 */
using Gaple;
using ObdaVel.DiamondWinner;

public class DianmondWinnerAllUserAwardModel : IDianmondWinnerAllUserAwardModel
{
    private DianmondWinnerAllUserAwardData m_data = new DianmondWinnerAllUserAwardData();

    public DianmondWinnerAllUserAwardModel()
    {
    }

    public void SetAllUserAwardDatas(DianmondWinnerAllUserAwardData data)
    {
        m_data = data;
    }

    public DianmondWinnerAllUserAwardData GetAllUserAwardDatas()
    {
        return m_data;
    }
}
