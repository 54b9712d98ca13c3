/*
 * Draws the registration reward panel, with one slot per day in registAward. Each slot has several
 * child objects, and only the one matching that day's state is shown. Start reads counts, amounts
 * and the current day from the injected model and renders them once. The claim button dispatches
 * the claim command, and the later show event from the mediator switches today's slot to its
 * claimed child and plays the reward animation. Closing hides the tips, reports the close and
 * returns the panel to the dialog pool.
 */
using System.Text;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;

using ObdaVel;
using ObdaVel.DCenter;
using ObdaVel.Lobby;
using ObdaVel.Utils;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.HttpService;
using Gaple.Table;

/// <summary>
/// One day slot in the panel. goChilds holds the slot's state objects, indexed by the state value
/// that award_count gives for that day.
/// </summary>
[Serializable]
public class RegistAward
{
    public GameObject goName;
    public GameObject[] goChilds;
}

public class RegistAwardView : EventView
{
    [Inject]
    public IRegistAwardDataModel m_model { get; set; }

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    public RegistAward[] registAward;

    /// <summary>
    /// Per-day state index taken from the model. Its length decides how many slots are drawn.
    /// </summary>
    List<int> awardCount;

    /// <summary>
    /// Per-day amounts taken from the model, read by the same day index as awardCount.
    /// </summary>
    List<ulong> awardArray;

    /// <summary>
    /// 1-based day whose slot ShowGetRegistAward updates. Values below 1 skip the slot update.
    /// </summary>
    private int _awardDay;

    public GameObject goGetRegistAward;
    public GameObject goClose;
    public Text textGetRegistAward;

    /// <summary>
    /// Sum of awardArray, built in ShowRegistAwardDetail for the tips text.
    /// </summary>
    ulong totalCount = 0;
    public Text text_Tips;

    /// <summary>
    /// Sprite from a slot's child 1, captured while rendering and reused for the reward animation.
    /// If none is captured, no animation plays.
    /// </summary>
    private Sprite sprTodayGift;

    protected override void Start()
    {
        base.Start();

        awardCount = m_model.AwardCount();
        // An empty count list means no reply has been stored yet. The panel then keeps its prefab
        // state and no tips are shown.
        if (awardCount.Count == 0)
        {
            return;
        }

        awardArray = m_model.AwardArray();
        _awardDay = m_model.GetAwardDay();

        // The close button stays hidden until the reward is claimed or found already taken, and
        // DisenableGetAward turns it back on.
        goClose.SetActive(false);
        ShowRegistAwardDetail();

        OnEnter();
    }

    public void OnEnter()
    {
        this.g_dispatcher.Dispatch(MyPostingTipsEvent.Show_Tips);
    }
    public void ClickGetRegistAward()
    {
        DisenableGetAward();
        g_dispatcher.Dispatch(RegistAwardEvent.CMD_CLICK_GET_REGIST_AWARD_BTN);

        g_dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, NoviceBehaviorEvent.EVENT_CLICK_REGISTER_RECEIVE);
    }


    private void ShowRegistAwardDetail()
    {
        for (int i = 0; i < awardArray.Count; i++)
        {
            // Example: amounts 100, 200 and 500 give a totalCount of 800 for the tips line.
            totalCount += awardArray[i];
        }

        text_Tips.text = StringBuilderHelper.GetString(ObdaVel.Main.AppConst.iStringMaxLength, "<color=#fe4e4a>",FormatUtility.GetFormatOmitChipsNum(totalCount,true,2),"</color>", " special prize waiting here.Keep coming back tomorrow");

        for (int i = 0; i < awardCount.Count; i++)
        {
            // registAward must have at least as many slots as awardCount has entries, or the
            // indexing throws.
            for (int j = 0; j < registAward[i].goChilds.Length; j++)
            {
                GameObject go = registAward[i].goChilds[j];
                if (null != go)
                {
                    // Only the child whose index equals the day's state is shown. For example, a
                    // state of 2 shows goChilds[2] and hides children 0 and 1.
                    if (awardCount[i] == j)
                    {
                        go.SetActive(true);

                        Text text_chip = go.transform.Find("Text_Chip").GetComponent<Text>();
                        Image icon = go.transform.Find("Gift").GetComponent<Image>();
                        if (null != text_chip)
                        {
                            text_chip.text = FormatUtility.GetFormatOmitChipsNum(awardArray[i]);
                        }
                        //记录图标
                        if (j == 1 && null != icon)
                        {
                            // If more than one day shows state 1, the sprite from the last such
                            // day is kept.
                            sprTodayGift = icon.sprite;
                        }

                        // State 2 together with the model's claimed-today flag stops the achieve
                        // animation and locks the claim button, so a panel reopened after claiming
                        // offers only Confirm.
                        if (j == 2 && m_model.IsGetToday())
                        {
                            Animation m_ani = go.transform.Find("Image_Achieve").GetComponent<Animation>();
                            m_ani.enabled = false;
                            DisenableGetAward();
                        }
                    }
                    else
                    {
                        go.SetActive(false);
                    }
                }
            }
        }
    }

    public void ShowGetRegistAward()
    {
        // Example: an _awardDay of 3 hides children 0 and 1 of registAward[2], shows child 2, and
        // sets its chip text from awardArray[2].
        if (_awardDay >= 1)
        {
            registAward[_awardDay - 1].goChilds[0].SetActive(false);
            registAward[_awardDay - 1].goChilds[1].SetActive(false);
            registAward[_awardDay - 1].goChilds[2].SetActive(true);
            Text text_chip = registAward[_awardDay - 1].goChilds[2].transform.Find("Text_Chip").GetComponent<Text>();
            text_chip.text = FormatUtility.GetFormatOmitChipsNum(awardArray[_awardDay - 1]);
        }

        // The reward animation starts half a second after the slot is switched.
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.5f).AppendCallback(delegate
        {
            _ShowGetAwardAni();
        });
    }

    /// <summary>
    /// Locks the claim button, relabels it Confirm and allows closing. It is called on the claim
    /// click and also when rendering finds today already claimed.
    /// </summary>
    public void DisenableGetAward()
    {
        _setGetAwardBtnState(false);

        textGetRegistAward.text = "Confirm";

        goClose.SetActive(true);

        // CommonPanelManager is optional on this object. When present, its close permission is
        // turned on as well.
        CommonPanelManager commonPanelManager = GetComponent<CommonPanelManager>();
        if (null != commonPanelManager)
        {
            commonPanelManager.isEnableClose = true;
        }
    }

    private void _setGetAwardBtnState(bool isEnable)
    {
        // The Button and its Animation are toggled together. Without a Button neither changes, but
        // the colours are still updated.
        Button m_btn = goGetRegistAward.GetComponent<Button>();
        if (null != m_btn)
        {
            m_btn.enabled = isEnable;
            Animation btn_ani = goGetRegistAward.GetComponent<Animation>();
            if (null != btn_ani)
            {
                btn_ani.enabled = isEnable;
            }

        }
        _SetGetAwardColor(isEnable);
    }

    private void _SetGetAwardColor(bool isEnable)
    {
        // Any lookup that finds nothing ends the method, so the remaining highlight parts keep
        // their previous colours.
        Transform hightLightImageTrans = goGetRegistAward.transform.Find("Image_Highlight");
        if (null == hightLightImageTrans)
        {
            return;
        }
        Image hightLightImage = hightLightImageTrans.GetComponent<Image>();
        if (null == hightLightImage)
        {
            return;
        }
        // The disabled state greys the image to about 180 of 255 on each colour channel.
        hightLightImage.color = isEnable ? Color.white : new Color(0.70588f, 0.70588f, 0.70588f, 1f);
        Transform hightLightTextTrans = goGetRegistAward.transform.Find("Text_Highlight");
        if (null == hightLightTextTrans)
        {
            return;
        }
        GradientColor hightLightTxt = hightLightTextTrans.GetComponent<GradientColor>();
        if (null == hightLightTxt)
        {
            return;
        }
        hightLightTxt.firstColor = isEnable ? new Color(0.988f, 1f, 0.89f, 1f) : new Color(0.642f, 0.6544f, 0.5389f, 1f);
        hightLightTxt.secondColor = isEnable ? new Color(0.988f, 0.804f, 0.62f, 1f) : new Color(0.67f, 0.544f, 0.418f, 1f);
        Outline highLightOutLine = hightLightTextTrans.GetComponent<Outline>();
        if (null == highLightOutLine)
        {
            return;
        }
        highLightOutLine.effectColor = isEnable ? new Color(0.647f, 0.2235f, 0.0353f, 0.55f) : new Color(0.47f, 0.145f, 0f, 0.55f);
    }

    private void _ShowGetAwardAni()
    {
        List<RewardInfo> rewardInfoList = new List<RewardInfo>();
        int index = 0;
        // The same 1-based day as in ShowGetRegistAward is used, so the amount comes from
        // awardArray[_awardDay - 1].
        if (_awardDay >= 1)
        {
            index = _awardDay;
        }
        int giftType = (int)CommonRewardType.Chip;
        // The ulong amount is converted to int through its string form. Convert throws for amounts
        // above int.MaxValue.
        int giftNum = System.Convert.ToInt32(awardArray[index - 1].ToString());

        // Without the sprite captured in ShowRegistAwardDetail, no reward animation is shown.
        if (null != sprTodayGift)
        {
            RewardInfo info = new RewardInfo(giftType, giftNum, sprTodayGift);
            rewardInfoList.Add(info);
            RewardHelper.Instance.ShowRewardAnimation(rewardInfoList);
        }
    }

    public void CloseRegistAwardPanel()
    {
        // The tips are hidden and the close is reported before the view goes back to the pool.
        this.g_dispatcher.Dispatch(MyPostingTipsEvent.Hide_Tips);
        this.g_dispatcher.Dispatch(DataHttpEvent.EVENT_UPDATE_NOVICE_BEHAVIOR_SERVICE, NoviceBehaviorEvent.EVENT_CLICK_REGISTER_CLOSE);

        m_manager.CloseView(PoolViewType.RegisterAward_View);
    }
}
