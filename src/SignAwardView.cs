/*
 * Shows a seven-day sign-in panel. Start reads the sign-in data from the model, counts the signed
 * days, and lays out each day slot as past, today or future. It then fills the today, bottom-title
 * and special-award texts. OnEnter plays the entry animation and, when isAward is 0, dispatches
 * the sign-in command at once. ShowGetAwardAni rereads the model, tweens the progress bar and,
 * after a delay, hands the earned rewards to RewardHelper. SignInDays is shared state that the
 * title, flag and reward methods read, so _UpdateProgressBar must run before them.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using ObdaVel.Json;
using ObdaVel.Public;
using ObdaVel.UI;
using ObdaVel;
using DG.Tweening;
using ObdaVel.Main;
using ObdaVel.Lobby;
using Obdavel.Lobby;

public class SignAwardView : EventView {
    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public ISignAwardDataModel m_signModel { get; set; }

    [Inject]
    public ISignAwardHttpService m_service { get; set; }

    /// <summary>
    /// Same interface type as m_signModel; OnEnter reads from m_signModel while every other method
    /// reads from m_model.
    /// </summary>
    [Inject]
    public ISignAwardDataModel m_model { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    /// <summary>
    /// One slot per day, indexed by the same day position as todatFlag and signAwardInfoOneAwake.
    /// </summary>
    public SignIn[] signIns;

    /// <summary>
    /// Count of entries equal to 1 in signAwardInfoOneAwake; only _UpdateProgressBar sets it.
    /// </summary>
    private Int32 SignInDays;

    private List<int> signAwardInfoOneAwake;
    public Slider sliderProgressBar;
    private SignAwardInfo info;
    /// <summary>
    /// Indices 0, 1 and 2 are the markers for reaching 3, 5 and 7 signed days.
    /// </summary>
    public GameObject[] goFinishSpecialSignIn;
    public Text textBottomTitle;
    public Text textTodayAward;
    public Text[] textSpecialAward;

    public Image[] imgSpecialAwards;  //三个特殊奖励的小金币图标
    public Sprite[] sprCoins;  //三个颜色的金币图
    /// <summary>
    /// Set by _ShowSignInfo for the today slot, then reused as the icon of today's reward in
    /// ShowGetAwardAni.
    /// </summary>
    private Sprite sprTodayGift;  //当天金币图的精灵

    protected override void Start() {
        base.Start();

        info = m_model.GetSignAwardData();
        // A negative today index leaves the panel unfilled, and OnEnter is not called from here.
        if(info.todatFlag < 0) {
            return;
        }
        signAwardInfoOneAwake = info.SignAwardInfoOneAwake;

        // Must run before the calls below, which all read SignInDays; the bar is set without a
        // tween on first display.
        _UpdateProgressBar(false);
        // State 0 is for days before today, 1 for today and 2 for later days, and the state is
        // also the index of the child shown in that slot. Example: with todatFlag 2, days 0 and 1
        // get 0, day 2 gets 1, and days 3 to 6 get 2.
        for(int i = 0; i < info.SignAwardInfoOneAwake.Count; i++) {
            if(i < info.todatFlag) {
                _ShowSignInfo(i, 0);
            } else if(info.todatFlag == i) {
                _ShowSignInfo(i, 1);
            } else {
                _ShowSignInfo(i, 2);
            }
        }

        _ShowTodayAwardText(info.todatFlag);
        _ShowFinishSpecialFlag();
        _ShowBottomTitle();
        ShowSpecialAwardNum();

        OnEnter();
    }

    public void OnEnter() {
        _PlayEnterAnimation();

        // Reads fresh data instead of the info field, which only Start and ShowGetAwardAni set.
        SignAwardInfo info = m_signModel.GetSignAwardData();
        if(info.isAward == 0) {
            //立即签到
            g_dispatcher.Dispatch(SignAwardEvent.CMD_CLICK_SIGN_IN_BTN);
        }

        // Paired with Hide_Tips in CloseSignAwardPanel.
        g_dispatcher.Dispatch(MyPostingTipsEvent.Show_Tips);
    }

    //播放签到面板入场动画
    private void _PlayEnterAnimation() {
        Animation anim = gameObject.GetComponent<Animation>();
        // Plays only when an Animation component exists and holds a clip named SignAward_Enter;
        // otherwise nothing happens.
        if(null != anim && anim.GetClip("SignAward_Enter")) {

            anim.Play("SignAward_Enter");
        }
    }

    /// <summary>
    /// Maps a reward type flag to its display word; only 2 and 3 give text, and every other value
    /// gives an empty string.
    /// </summary>
    private string AwardName(string awardFlag) {

        switch(awardFlag) {
            case "1":
                return "";
            case "2":
                return "Chips Box ";
            case "3":
                return "Chips";
            case "4":
                return "";
            case "5":
                return "";
            default:
                return "";
        }
    }

    //显示七日签到标准奖励数量
    private void ShowSpecialAwardNum() {
        // Entry [2] of each special award config is its amount, so the list needs at least as many
        // entries as textSpecialAward has labels.
        for(int i = 0; i < textSpecialAward.Length; i++) {
            ulong specialAwardNum = JsonHelper.GetUint64FromJData(info.specialAwardConfigOneWeekList[i][2]);
            textSpecialAward[i].text = FormatUtility.GetFormatOmitChipsNum(specialAwardNum);
        }
    }

    private void _ShowTodayAwardText(int i) {
        // Deactivating and then reactivating the text restarts anything that begins on enable,
        // such as its Animation; in the other branch the animation is switched off so the text
        // appears still.
        if(info.isAward == 0) {
            textTodayAward.gameObject.SetActive(false);
            textTodayAward.gameObject.SetActive(true);
        } else {
            //不播放动画
            Animation anim = textTodayAward.GetComponent<Animation>();
            if(null != anim) {
                anim.enabled = false;
            }
            textTodayAward.gameObject.SetActive(true);
        }

        // Entry [2] of the day's config is the coin amount, and entry [0] is the type flag passed
        // to AwardName.
        ulong dAwardNum = Convert.ToUInt64((m_model.GetSignAwardEveryDay(i))[2].ToString());
        //算上特殊奖励
        Int32 specialAwardNum = 0;
        // While isAward is 0, SignInDays does not yet include today, so one is added to get the
        // count after signing. Example: 2 signed days with isAward 0 gives 3, which adds
        // specialAwardConfigOneWeekList[0][2] to today's amount.
        switch(info.isAward == 0 ? SignInDays + 1 : SignInDays) {
            case 3:
                specialAwardNum = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[0][2]);
                break;
            case 5:
                specialAwardNum = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[1][2]);
                break;
            case 7:
                specialAwardNum = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[2][2]);
                break;
            default:
                break;
        }
        string str = Language.Instance.getStringWithKey("SignAward.TodayAward");
        // Wraps the amount and name placeholders in a rich-text color tag; this only matches if
        // the localized string contains exactly "{0} {1}".
        str = str.Replace("{0} {1}", "<color=#d13b07>{0} {1}</color>");
        textTodayAward.text = String.Format(str, FormatUtility.GetFormatOmitChipsNum((dAwardNum + Convert.ToUInt64(specialAwardNum.ToString()))), AwardName((m_model.GetSignAwardEveryDay(i))[0].ToString()));
    }

    public void ShowGetAwardAni() {
        info = m_model.GetSignAwardData();
        signAwardInfoOneAwake = info.SignAwardInfoOneAwake;
        _UpdateProgressBar(true);
        _ShowFinishSpecialFlag();
        _ShowBottomTitle();

        //获得奖励的动画
        Animation anim = signIns[info.todatFlag].goChilds[3].GetComponent<Animation>();
        if(null != anim) {
            anim.enabled = true;
        }
        signIns[info.todatFlag].goChilds[3].SetActive(true);

        Sequence seq = DOTween.Sequence();
        // The callback runs 1.1 seconds later and reads info and SignInDays as they are at that
        // time.
        seq.AppendInterval(1.1f).AppendCallback(() => {
            //显示金币动画
            List<RewardInfo> rewardInfos = new List<RewardInfo>();
            Int32 pos = info.todatFlag;

            Int32 type = Convert.ToInt32(info.awardConfigOneWeekList[pos][0].ToString());
            Int32 num = Convert.ToInt32((info.awardConfigOneWeekList[pos][2].ToString()));

            RewardInfo rewardInfo = new RewardInfo(type, num, sprTodayGift);
            rewardInfos.Add(rewardInfo);

            // SignInDays was recomputed from fresh data above and already includes today, so no
            // one is added here, unlike in _ShowTodayAwardText; reaching 7 also sets isFinishSign
            // on the third special reward.
            switch(SignInDays) {
                case 3:
                    Int32 type0 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[0][0]);
                    Int32 num0 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[0][2]);

                    RewardInfo rewardInfo0 = new RewardInfo(type0, num0, imgSpecialAwards[0].sprite);
                    rewardInfos.Add(rewardInfo0);
                    break;
                case 5:
                    Int32 type1 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[1][0]);
                    Int32 num1 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[1][2]);

                    RewardInfo rewardInfo1 = new RewardInfo(type1, num1, imgSpecialAwards[1].sprite);
                    rewardInfos.Add(rewardInfo1);

                    break;
                case 7:
                    Int32 type2 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[2][0]);
                    Int32 num2 = JsonHelper.GetInt(info.specialAwardConfigOneWeekList[2][2]);

                    RewardInfo rewardInfo2 = new RewardInfo(type2, num2, imgSpecialAwards[2].sprite);
                    rewardInfo2.isFinishSign = true;
                    rewardInfos.Add(rewardInfo2);

                    break;
                default:
                    //什么情况都不做
                    break;

            }

            RewardHelper.Instance.ShowRewardAnimation(rewardInfos);
        });
    }

    private void _ShowBottomTitle() {
        ulong totalAwardNum = 0;
        //累计奖励
        for(int i = 0; i < info.specialAwardConfigOneWeekList.Count; i++) {
            totalAwardNum += Convert.ToUInt64(((m_model.GetSpecialAwardCfg(i))[2]).ToString());

        }

        string str1 = String.Empty;
        // Only exactly one day takes the singular word; zero days also uses times.
        if(SignInDays == 1) {
            str1 = "time";
        } else {
            str1 = "times";
        }

        string str = Language.Instance.getStringWithKey("SignAward.BottomTitle");
        str = str.Replace("{0} {1}", "<color=#d13b07>{0} {1}</color>");
        str = str.Replace("{2} {3}", "<color=#d13b07>{2} {3}</color>");

        textBottomTitle.text = String.Format(str, SignInDays, str1, FormatUtility.GetFormatOmitChipsNum(totalAwardNum), AwardName("3"));
    }

    //更新进度条
    private void _UpdateProgressBar(bool ani) {
        Int32 num = 0;
        // Only entries equal to 1 count as signed. Example: [1,1,0,0,0,0,0] gives 2 and a bar
        // value of 2/7, about 0.29.
        foreach(int i in signAwardInfoOneAwake) {
            if(i == 1) {
                num++;
            }
        }
        SignInDays = num;

        if(ani) {
            // Tweens from the bar's current value to the new fraction over one second.
            DOTween.To(() => sliderProgressBar.value, (float f) => { sliderProgressBar.value = f; }, SignInDays / 7f, 1);
        } else {
            sliderProgressBar.value = SignInDays / 7f;
        }
    }

    private void _ShowSignInfo(int i, int specialFlag) {
        for(int j = 0; j < signIns[i].goChilds.Length; j++) {

            // Only the child that matches the day's state gets the amount text and coin icon.
            if(specialFlag == j) {
                signIns[i].goChilds[j].SetActive(true);
                //设置奖励数量
                ulong dAwardNum = Convert.ToUInt64((m_model.GetSignAwardEveryDay(i))[2].ToString());
                signIns[i].goChilds[j].transform.Find("Text_Num").GetComponent<Text>().text = FormatUtility.GetFormatOmitChipsNum(dAwardNum);

                //设置奖励图标
                Image imgGift = signIns[i].goChilds[j].transform.Find("Gift").GetComponent<Image>();
                if(null != imgGift) {
                    // Picks the icon by amount: under 4000 uses sprCoins[0], 4000 to 5999 uses
                    // sprCoins[1], and 6000 or more uses sprCoins[2]. Example: 5000 picks
                    // sprCoins[1].
                    if(dAwardNum >= 0 && dAwardNum < 4000) {
                        imgGift.sprite = sprCoins[0];
                    } else if(dAwardNum >= 4000 && dAwardNum < 6000) {
                        imgGift.sprite = sprCoins[1];
                    } else {
                        imgGift.sprite = sprCoins[2];
                    }
                }

                if(j == 1) {
                    sprTodayGift = imgGift.sprite;
                }
            } else if(j == 3 && signAwardInfoOneAwake[i] == 1) {
                Animation anim = signIns[i].goChilds[j].GetComponent<Animation>();
                if(null != anim) {
                    anim.enabled = false;
                }
                signIns[i].goChilds[j].SetActive(true);
            } else {
                signIns[i].goChilds[j].SetActive(false);
            }
        }
    }

    private void _ShowFinishSpecialFlag() {
        // The thresholds 3, 5 and 7 match the special reward days in _ShowTodayAwardText and
        // ShowGetAwardAni; 7 or more shows all three markers.
        if(SignInDays < 3) {
            _ShowFinishSpecialFlag(false, false, false);
        } else if(SignInDays >= 3 && SignInDays < 5) {
            _ShowFinishSpecialFlag(true, false, false);
        } else if(SignInDays >= 5 && SignInDays < 7) {
            _ShowFinishSpecialFlag(true, true, false);
        } else {
            _ShowFinishSpecialFlag(true, true, true);
        }
    }

    //动画播放控制
    private void _ShowFinishSpecialFlag(Boolean isFinishThree, Boolean isFinishFive, Boolean isFinishSeven) {
        //不显示“奖励已领取”，显示飘的特技
        goFinishSpecialSignIn[0].SetActive(isFinishThree);
        goFinishSpecialSignIn[1].SetActive(isFinishFive);
        goFinishSpecialSignIn[2].SetActive(isFinishSeven);

        // Every marker's animation is set, inactive ones included: it is enabled while isAward is
        // 0, and otherwise it is disabled with both accomplish images forced visible.
        foreach(GameObject go in goFinishSpecialSignIn) {
            Animation anim = go.GetComponent<Animation>();
            if(null != anim) {
                if(info.isAward == 0) {
                    anim.enabled = true;
                } else {
                    anim.enabled = false;
                    anim.transform.Find("Image_SignAwardDlg_Accomplish1").gameObject.SetActive(true);
                    anim.transform.Find("Image_SignAwardDlg_Accomplish2").gameObject.SetActive(true);
                }
            }
            
        }
    }

    public void CloseSignAwardPanel() {
        // Hides the tips shown by OnEnter before the pool manager closes the panel.
        g_dispatcher.Dispatch(MyPostingTipsEvent.Hide_Tips);

        m_manager.CloseView(PoolViewType.SignAward_View);
    }
}

/// <summary>
/// One day slot; _ShowSignInfo shows the child whose index equals the day state 0, 1 or 2, and uses
/// child 3 as the signed mark.
/// </summary>
[Serializable]
public class SignIn {
    public GameObject goName;
    public GameObject[] goChilds;  //分别为：非因签到产生的信封图标；成功的签到图标；未签到或是海星图标；因签到产生的轮盘动画
}
