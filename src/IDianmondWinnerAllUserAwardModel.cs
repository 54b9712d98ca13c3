using ObdaVel.DiamondWinner;

/// <summary>
/// The diamond winner's awards of all users (implemented by DianmondWinnerAllUserAwardModel).
/// </summary>
public interface IDianmondWinnerAllUserAwardModel
{
    void SetAllUserAwardDatas(DianmondWinnerAllUserAwardData data);
    DianmondWinnerAllUserAwardData GetAllUserAwardDatas();
}
