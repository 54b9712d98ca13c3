using System.Collections.Generic;
using LitJson;

/// <summary>
/// The sign-in reward data from the server.
/// </summary>
public interface ISignAwardDataModel
{
    void AddSignAwardData(Obdavel.Lobby.SignAwardInfo info);

    Obdavel.Lobby.SignAwardInfo GetSignAwardData();

    List<JsonData> GetSpecialAwardCfg(int index);

    List<System.Object> GetSignAwardEveryDay(int index);
}
