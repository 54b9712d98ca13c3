using System.Collections.Generic;
using ObdaVel.Main;

/// <summary>
/// The first-pay offer: its switch, rewards and button (implemented by FirstPayModel).
/// </summary>
public interface IFirstPayModel
{
    void SetSwitchValue(FirstPaySwitch b);
    FirstPaySwitch GetSwitchValue();
    void SetAeward(FirstPayData data);
    FirstPayData GetReward();
    List<RewardInfo> GetRewardImage();
    void SetRewardImage(List<RewardInfo> allImage);
    int GetBtn();
    void SetBtn(int btn);
    bool bFirstPay();
}
