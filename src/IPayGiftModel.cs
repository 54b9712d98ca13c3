using System.Collections.Generic;
using ObdaVel.Lobby;

/// <summary>
/// The pay-gift packages (implemented by PayGiftModel).
/// </summary>
public interface IPayGiftModel
{
    List<HttpPayGiftData> m_HttpPayGiftData { get; set; }
    void AddRankDataByRankType(List<HttpPayGiftData> data);
    void SetPayGiftRestTime(int payType, int time);
    void Clear();
}
