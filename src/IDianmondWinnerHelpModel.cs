using System.Collections.Generic;
using ObdaVel.DiamondWinner;

/// <summary>
/// The diamond winner's help pages (implemented by DianmondWinnerHelpModel).
/// </summary>
public interface IDianmondWinnerHelpModel
{
    void SetHelpDatas(List<DianmondWinnerHelpData> datas);
    List<DianmondWinnerHelpData> GetHelpDatas();
}
