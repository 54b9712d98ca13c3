/*
 * Stores the help entry list, which stays null until SetHelpDatas runs; the getter returns the
 * stored reference.
 */
using System.Collections.Generic;
using Gaple;
using ObdaVel.DiamondWinner;

public class DianmondWinnerHelpModel : IDianmondWinnerHelpModel
{
    private List<DianmondWinnerHelpData> _datas;

    public DianmondWinnerHelpModel()
    {
    }

    public void SetHelpDatas(List<DianmondWinnerHelpData> datas)
    {
        _datas = datas;
    }

    public List<DianmondWinnerHelpData> GetHelpDatas()
    {
        return _datas;
    }
}
