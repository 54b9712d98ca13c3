/*
 * Keeps the current registration reward info for other classes to read and update. It starts as a
 * fresh RegistAwardInfo, so until a reply is stored the day is -1, the lists are empty and isAward
 * is false. AddRegistAwardInfo replaces the whole object rather than merging into it.
 */
using System.Collections.Generic;

using UnityEngine;

using strange.extensions.injector.api;

using ObdaVel;
using ObdaVel.Main;
using Obdavel.Lobby;

public class RegistAwardDataModel : IRegistAwardDataModel
{
    private Obdavel.Lobby.RegistAwardInfo info = new Obdavel.Lobby.RegistAwardInfo();

    public void AddRegistAwardInfo(Obdavel.Lobby.RegistAwardInfo info)
    {
        this.info = info;
    }

    public bool isAward()
    {
        if (info.is_award == 1)
            return true;

        return false;
    }

    public void SetIsAward(int isAward)
    {
        info.is_award = isAward;
    }

    public int GetAwardDay()
    {
        return info.award_day;
    }

    public void SetAwardDay(int awardDay)
    {
        info.award_day = awardDay;
    }

    public List<int> AwardCount()
    {
        return info.award_count;
    }

    public List<ulong> AwardArray()
    {
        return info.award_array;
    }

    /// <summary>
    /// True only when is_award is 0. The command stores 0 after the server reports is_award 1, and
    /// the starting value -1 gives false.
    /// </summary>
    public bool IsGetToday()
    {
        return 0 == info.is_award;
    }
}
