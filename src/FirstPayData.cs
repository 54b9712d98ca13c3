/*
 * Holds the first-pay state: a switch value shared by every instance, the reward data with its
 * button state, and the reward images kept once shown. SetAeward copies the button state out of
 * the data, and UpdateDataAfterGetReward closes the switch after a claim.
 */
using System.Collections.Generic;
using Gaple;
using ObdaVel.Main;

public enum FirstPaySwitch
{
    OPENED_BUTTON = 0,
    OPENED_CHANGE,
    CLOSED_BUTTON
};

public class FirstPayModel : IFirstPayModel
{
    /// <summary>
    /// Static, so every FirstPayModel instance reads and writes the same switch.
    /// </summary>
    public static FirstPaySwitch isSwitchOpen = FirstPaySwitch.OPENED_BUTTON;

    public List<RewardInfo> AllImageInfo;

    public int BtnInWindow = 2;

    public FirstPayData data = new FirstPayData();

    public void SetSwitchValue(FirstPaySwitch b)
    {
        isSwitchOpen = b;
    }

    public FirstPaySwitch GetSwitchValue()
    {
        return isSwitchOpen;
    }

    public void SetAeward(FirstPayData data)
    {
        this.data = data;
        BtnInWindow = this.data.btn;
    }

    public FirstPayData GetReward()
    {
        return data;
    }

    public List<RewardInfo> GetRewardImage()
    {
        return AllImageInfo;
    }

    public void SetRewardImage(List<RewardInfo> allImage)
    {
        // A list with more than three entries is rejected, and the previously stored list stays in
        // place.
        if (allImage.Count > 3)
        {
            Gaple.TFDebugLog.Error("First pay Reward Image Info count is more than 3!");
            return;
        }
        AllImageInfo = allImage;
    }

    public void UpdateDataAfterGetReward()
    {
        SetSwitchValue(FirstPaySwitch.CLOSED_BUTTON);
    }

    public int GetBtn()
    {
        return BtnInWindow;
    }

    public void SetBtn(int btn)
    {
        BtnInWindow = btn;
    }

    public bool bFirstPay()
    {
        // True only when the switch is not OPENED_BUTTON and the button state is not 2; for
        // example CLOSED_BUTTON with state 1 gives true, while OPENED_BUTTON gives false whatever
        // the state.
        return FirstPaySwitch.OPENED_BUTTON != isSwitchOpen && !(2 == BtnInWindow) ? true : false;
    }

    public void ShowOut()
    {
        TFDebugLog.Error("Switch: ", isSwitchOpen);
        data.ShowOut();
    }
}
