/*
 * Holds the latest decoded SignAwardInfo, replaced whole by AddSignAwardData, and gives index
 * access to its weekly and special award lists.
 */
using System.Collections.Generic;
using ObdaVel.Lobby;
using LitJson;
using Obdavel.Lobby;

public class SignAwardDataModel : ISignAwardDataModel
{
    public SignAwardInfo signAwardInfo = new SignAwardInfo();

    public void AddSignAwardData(SignAwardInfo info)
    {
        signAwardInfo = info;
    }

    public SignAwardInfo GetSignAwardData()
    {
        return signAwardInfo;
    }

    public List<JsonData> GetSpecialAwardCfg(int index)
    {
        // index is a position in the list as filled by Decode, not a "3", "5" or "7" key. An
        // out-of-range index throws ArgumentOutOfRangeException.
        return signAwardInfo.specialAwardConfigOneWeekList[index];
    }

    public List<System.Object> GetSignAwardEveryDay(int index)
    {
        return signAwardInfo.awardConfigOneWeekList[index];
    }
}
