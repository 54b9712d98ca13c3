/*
 * Shows one play-count activity task either as a claimable reward or as a progress bar, driven by
 * UpdateProgressInfo, which stores the data that OnClickRewardBtn later sends with the award
 * request. ShowRewardObj and ChangeAwardBtnState each toggle a pair of objects so that one object
 * of each pair is active and the other hidden.
 */
using UnityEngine;
using UnityEngine.UI;

using Gaple.Table;

using ObdaVel.UI;
using ObdaVel.Lobby;

using ObdaVel.Pattern;
using Gaple;

public class ActivityPlayGameProgressInfo : strange.extensions.mediation.impl.EventView
{
    public Text textAwardTitle;
    public Text textNoAwardTitle;

    public Slider sliderProgress;

    public Text textProgress;

    // 领取奖励标记
    public GameObject goReward;
    // 未完成标记
    public GameObject goNoReward;

    /// <summary>
    /// 领取按钮 高亮图标
    /// </summary>
    public GameObject goHightlightIcon;
    /// <summary>
    /// 领取按钮 正常图标
    /// </summary>
    public GameObject goNormalIcon;

    private ActivityCenterPlayPokerProgressData m_data;

    public void UpdateProgressInfo(ActivityCenterPlayPokerProgressData data)
    {
        // Returns before storing the data when any text or the slider is unassigned, so m_data
        // keeps its earlier value (or null) and a later click sends that or nothing.
        if (null == sliderProgress || null == textAwardTitle || null == textNoAwardTitle || null == textProgress)
        {
            return;
        }

        m_data = data;
        // Only an exact match counts, e.g. 10 of 10; any other pair of numbers takes the progress
        // branch.
        bool hasReward = data.m_finish == data.m_target;
        ShowRewardObj(hasReward);
        if (hasReward)
        {
            AudioManager.Instance.SoundPlay(AudioType.Table_ChestBoxPop, 1f);

            // The button icons are set only in this branch; the progress branch leaves them as
            // they were.
            ChangeAwardBtnState(hasReward);
            // 奖励title
            textAwardTitle.text = data.m_title;
        }
        else
        {// 进度图标 和 进度
            // Both ints are cast to float first, so 3 of 10 gives 0.3 rather than integer 0.
            sliderProgress.value = (float)data.m_finish / data.m_target;
            textProgress.text = string.Format("{0}/{1}", data.m_finish, data.m_target);
            // 完成title
            textNoAwardTitle.text = data.m_title;
        }
    }

    /// <summary>
    /// 显示奖励 or 未完成
    /// </summary>
    /// <param name="isShow">
    ///     true:  奖励
    ///     false: 未完成
    /// </param>
    public void ShowRewardObj(bool isShow)
    {
        if (null == goReward || null == goNoReward)
        {
            TFDebugLog.Error("ActivityPlayGameProgressInfo:ShowRewardObj,goReward/goNoReward is null.");
            return;
        }

        goReward.SetActive(isShow);
        goNoReward.SetActive(!isShow);
    }

    /// <summary>
    /// 领奖按钮
    /// </summary>
    public void OnClickRewardBtn(GameObject go)
    {
        if(null == m_data)
        {
            return;
        }
        // The button goes back to the normal icon before the request is sent, and nothing here
        // restores the highlight afterwards.
        ChangeAwardBtnState(false);
        Singleton<ActivityCenterHttpService>.Instance.RequestPlayPokerProgressAwardData(m_data);
    }

    /// <summary>
    /// 修改按钮状态
    /// </summary>
    /// <param name="enable">
    /// true:  可领取状态     显示高亮图标   goHightlightIcon
    /// false: 领取过了       显示正常图标   goNormalIcon
    /// </param>
    public void ChangeAwardBtnState(bool enable)
    {
        if (null == goNormalIcon || null == goHightlightIcon)
        {
            TFDebugLog.Error("ActivityPlayGameProgressInfo:ChangeAwardBtnState,goNormalIcon/goHightlightIcon is null.");
            return;
        }

        goHightlightIcon.SetActive(enable);
        goNormalIcon.SetActive(!enable);
    }
}
