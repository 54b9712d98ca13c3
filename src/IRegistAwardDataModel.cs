using System.Collections.Generic;

/// <summary>
/// The registration reward state from the server.
/// </summary>
public interface IRegistAwardDataModel
{
    void AddRegistAwardInfo(Obdavel.Lobby.RegistAwardInfo info);

    bool isAward();

    int GetAwardDay();

    List<int> AwardCount();

    List<ulong> AwardArray();

    bool IsGetToday();
}
