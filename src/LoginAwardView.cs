/*
 * Drives the login-award dialog: a per-tick countdown to the next award, a get-award button whose
 * state and colours follow that countdown, and a digit display that rolls to the awarded chip
 * amount. Opening dispatches CMD_Opened_View, resets the digits and starts the countdown from the
 * model. When a result arrives, ShowAwardRes restarts the countdown and rolls the digits; unless
 * fbadd is zero, it then rolls again to the summed amount before flashing. The timer uses one key
 * and is unregistered on close or destroy.
 */
using DG.Tweening;
using Gaple;
using Gaple.Lobby;
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class LoginAwardView : EventView
{
    public GameObject goCancle = null;
    public GameObject goGetAward = null;
    public Text textGetAward = null;

    public Image[] imgNums;
    public Image[] imgOriginalNums;
    public Sprite[] sprNums;

    public Animation aniScrollNum;
    public Animation aniIncrease;

    public GameObject goGuidedBubble = null;
    public Text textFinishGetAward = null;
    public List<GameObject> goHideObj = null;

    /// <summary>
    /// Seconds left; the interval callback decrements it, and UpdateLoginAwardCountDown subtracts
    /// elapsed time from it.
    /// </summary>
    private int countDownTime = 0;
    private string TotalAward = string.Empty;

    private string m_loginAwardCountDownKey = "LoginAward";

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    new public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public ILoginAwardDataModel m_model { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public ISceneStatus m_sceneStatus { get; set; }

    protected override void Start()
    {
        base.Start();
        OnEnter();
    }

    public void OnEnter()
    {
        dispatcher.Dispatch(LoginAwardEvent.CMD_Opened_View);
        // Init clears the label before CountDown runs, so a negative model value leaves the label
        // empty.
        Init();
        CountDown(m_model.GetCurOutTime());
    }


    /// <summary>
    /// Does nothing when no countdown is running (zero or below). Otherwise it subtracts deltaTime,
    /// clamps at zero and restarts the timer: 300 remaining with 120 elapsed gives 180, and 400
    /// elapsed gives 0.
    /// </summary>
    public void UpdateLoginAwardCountDown(int deltaTime)
    {
        if (countDownTime <= 0)
        {
            return;
        }
        int totalTime = countDownTime - deltaTime > 0 ? countDownTime - deltaTime : 0;
        CountDown(totalTime);
    }

    /// <summary>
    /// Returns before touching the timer once every award is claimed. A negative value clears the
    /// label without registering; zero or more registers the timer under m_loginAwardCountDownKey
    /// with an interval of 1 and the two callbacks below.
    /// </summary>
    public void CountDown(int totalCountDowmTime)
    {
        //领取完成所有的奖励
        if (isFinshGetAward())
        {
            return;
        }
        countDownTime = totalCountDowmTime;

        if (countDownTime < 0)
        {
            textGetAward.text = string.Empty;
            return;
        }
        TimerManager.Instance.Register(m_loginAwardCountDownKey, countDownTime, 1, _CountDownIntervalCallback, _CountDownEndCallback);
    }

    /// <summary>
    /// Shows the value before decrementing, so the label first reads the full time; the button
    /// stays disabled while ticking, and the count stops at 0 instead of going negative.
    /// </summary>
    private void _CountDownIntervalCallback(int i)
    {
        if (null != textGetAward)
        {
            textGetAward.text = FormatUtility.GetHourMinuteSecondString(countDownTime);
        }
        _setGetAwardBtnState(false);

        if (countDownTime >= 1)
        {
            countDownTime--;
        }
    }

    /// <summary>
    /// Re-enables the button and replaces the time label with the localized get-award text.
    /// </summary>
    private void _CountDownEndCallback()
    {
        _setGetAwardBtnState(true);
        if (null != textGetAward)
        {
            textGetAward.text = Language.Instance.getStringWithKey("LoginAward.GetLoginAwardBtn");
        }
    }

    public void ClickGetAwardBtn()
    {
        // Disabled before dispatching, so the button stays inactive until the countdown end
        // callback re-enables it.
        _setGetAwardBtnState(false);
        g_dispatcher.Dispatch(LoginAwardEvent.CMD_CLICK_GET_LOGIN_AWARD_BTN);
    }

    /// <summary>
    /// Without a Button component only the colours change; the Animation on the same object is
    /// toggled only when a Button exists.
    /// </summary>
    private void _setGetAwardBtnState(bool isEnable)
    {
        if (null == goGetAward)
        {
            return;
        }

        Button btnGetAward = goGetAward.GetComponent<Button>();
        if (null != btnGetAward)
        {
            btnGetAward.enabled = isEnable;
            Animation getAwardAni = goGetAward.GetComponent<Animation>();
            if (null != getAwardAni)
            {
                getAwardAni.enabled = isEnable;
            }
        }
        _SetGetAwardColor(isEnable);
    }

    /// <summary>
    /// Each lookup returns early when its target is missing, so later parts (the text gradient, the
    /// outline) stay unchanged if an earlier child or component is absent.
    /// </summary>
    private void _SetGetAwardColor(bool isEnable)
    {
        if (null == goGetAward)
        {
            return;
        }

        Transform highlightTrs = goGetAward.transform.Find("Image_Highlight");
        if (null == highlightTrs)
        {
            return;
        }
        Image highlightImg = highlightTrs.GetComponent<Image>();
        if (null == highlightImg)
        {
            return;
        }
        highlightImg.color = isEnable ? Color.white : new Color(0.70588f, 0.70588f, 0.70588f, 1f);

        Transform textHighlightTrs = goGetAward.transform.Find("Text_Highlight");
        if (null == textHighlightTrs)
        {
            return;
        }
        GradientColor gradientColor = textHighlightTrs.GetComponent<GradientColor>();
        if (null == gradientColor)
        {
            return;
        }
        gradientColor.firstColor = isEnable ? new Color(0.988f, 1f, 0.89f, 1f) : new Color(0.642f, 0.6544f, 0.5389f, 1f);
        gradientColor.secondColor = isEnable ? new Color(0.988f, 0.804f, 0.62f, 1f) : new Color(0.67f, 0.544f, 0.418f, 1f);

        Outline outline = textHighlightTrs.GetComponent<Outline>();
        if (null == outline)
        {
            return;
        }

        outline.effectColor = isEnable ? new Color(0.647f, 0.2235f, 0.0353f, 0.55f) : new Color(0.47f, 0.145f, 0f, 0.55f);
    }

    /// <summary>
    /// Finished means a step above 3. In that state each call also hides the button, shows the
    /// finished text and dispatches CMD_FINISH_GET_LOGIN_AWARD, so the check is not read-only.
    /// </summary>
    public bool isFinshGetAward()
    {
        bool isFinsh = m_model.GetStep() > 3;
        if (isFinsh)
        {
            goGetAward.SetActive(false);
            textFinishGetAward.gameObject.SetActive(true);
            g_dispatcher.Dispatch(LoginAwardEvent.CMD_FINISH_GET_LOGIN_AWARD);
        }
        return isFinsh;
    }

    /// <summary>
    /// The first child's Text gets the localized message formatted with outTime / 60 in integer
    /// division, e.g. 150 gives 2.
    /// </summary>
    public void ShowFirstGetAwardBubble(bool bShow, int outTime = 0)
    {

        if (null == goGuidedBubble)
        {
            TFDebugLog.Error("LoginAwardView:ShowFirstGetAwardBubble,goGuidedBubble is null!");
            return;
        }

        goGuidedBubble.SetActive(bShow);
        if (bShow)
        {
            if (0 == goGuidedBubble.transform.childCount)
            {
                return;
            }

            Text textQuestion = goGuidedBubble.transform.GetChild(0).GetComponent<Text>();
            if (null == textQuestion)
            {
                return;
            }
            textQuestion.text = string.Format(Language.Instance.getStringWithKey("LoginAward.FirstGetLoginAward"), outTime / 60);
        }
    }

    public void ShowAwardRes()
    {
        int outSec = m_model.GetCurOutTime();
        bool isFrist = m_model.IsFristGet();

        //若是首次获得，则需要显示首次领取奖励气泡
        ShowFirstGetAwardBubble(isFrist, outSec);
        // Restarts from the model value, which the download command has just replaced with the
        // server's outtime.
        CountDown(outSec);

        string aniName = "Roll_Animation";
        if (null != aniScrollNum)
        {
            aniScrollNum.Play(aniName);
            PlayRollingAudioEffect();
        }
        string chips = m_model.GetChips();
        ShowNums(chips);

        string addChips = m_model.GetFbAdd();
        // A zero fbadd prints as "00000" after D5 padding; that case skips the second roll and
        // goes straight to flashing.
        bool bVisitor = string.Equals(addChips, "00000");

        Sequence s = DOTween.Sequence();
        // Waits one roll clip length so the digits settle before their positions are reset.
        s.AppendInterval(aniScrollNum[aniName].clip.length).AppendCallback(() => 
        {
            _resetNumTrans();
            if (bVisitor)
            {

                _ShowFlashing();
            }
            else
            {
                _ShowFbAddChips(chips, addChips);
            }
        });

        // Both padded strings are parsed back to numbers and added, e.g. "01200" and "00300" give
        // 1500 before formatting.
        TotalAward = "Get " + FormatUtility.GetFormatTotalChipsNum(Convert.ToUInt64(chips) + Convert.ToUInt64(addChips)) + " chips";

        if (bVisitor)
        {
            SprayGlodCoinHelper.Instance.ShowSprayGlodCoinAni(TotalAward, aniScrollNum[aniName].clip.length);
        }
        else
        {
            // When fbadd is non-zero, the coin spray delay covers two rolls plus the increase
            // animation; otherwise it covers one roll.
            SprayGlodCoinHelper.Instance.ShowSprayGlodCoinAni(TotalAward, aniScrollNum[aniName].clip.length * 2 + aniIncrease.clip.length);
        }
    }

    private void _ShowFbAddChips(string chips, string addChips)
    {
        if (gameObject.activeSelf)
        {
            aniIncrease.Play();
        }
        // The original digits show the base chips while the increase animation plays; the
        // coroutine then rolls the main digits to base plus fbadd.
        ShowOriginalNums(chips);

        StartCoroutine(_waitPlayFbAni(aniIncrease.clip.length, chips, addChips));
    }

    IEnumerator _waitPlayFbAni(float waitTime, string chips, string addChips)
    {
        yield return Yielders.GetWaitForSeconds(waitTime);

        if (null == aniScrollNum)
        {
            yield break;
        }

        // The two strings are added as Int32 and re-padded with D5, e.g. "01200" + "00300" gives
        // "01500".
        ShowNums((Convert.ToInt32(addChips) + Convert.ToInt32(chips)).ToString("D5"));
        PlayRollingAudioEffect();

        string rollAniName = "Roll_Animation";
        AnimationClip rollClip = aniScrollNum.GetClip(rollAniName);
        if (null == rollClip)
        {
            yield break;
        }

        aniScrollNum.Play(rollAniName);
        yield return Yielders.GetWaitForSeconds(rollClip.length);

        _resetNumTrans();
        _ShowFlashing();
    }

    /// <summary>
    /// Returns every digit image to y -28, size 29 by 52 and full white, so each animation starts
    /// from the same layout.
    /// </summary>
    private void _resetNumTrans()
    {
        for (int i = 0; i < imgNums.Length; i++)
        {
            if (null != imgNums[i].GetComponent<RectTransform>())
            {
                Vector2 vec2Pos = imgNums[i].GetComponent<RectTransform>().anchoredPosition;
                vec2Pos.y = -28;
                imgNums[i].GetComponent<RectTransform>().anchoredPosition = vec2Pos;
                imgNums[i].GetComponent<RectTransform>().sizeDelta = new Vector2(29, 52);
                imgNums[i].color = Color.white;
            }
        }
    }

    private void ShowNums(string chips)
    {
        if (!String.IsNullOrEmpty(chips))
        {
            for (int i = 0; i < imgNums.Length; i++)
            {
                // Subtracting 48, the code of '0', turns each digit character into a sprite index,
                // e.g. '7' picks sprNums[7]; characters are read from the left, one per image.
                imgNums[i].sprite = sprNums[(int)chips[i] - 48];
            }
        }
    }

    /// <summary>
    /// With no string, every original digit uses the last sprite in sprNums.
    /// </summary>
    private void ShowOriginalNums(string chips = "")
    {
        if (!String.IsNullOrEmpty(chips))
        {
            for (int i = 0; i < imgOriginalNums.Length; i++)
            {
                imgOriginalNums[i].sprite = sprNums[(int)chips[i] - 48];
            }
        }
        else
        {
            for (int i = 0; i < imgOriginalNums.Length; i++)
            {
                imgOriginalNums[i].sprite = sprNums[sprNums.Length - 1];
            }
        }
    }

    private void _ShowFlashing()
    {
        if (null != aniIncrease) 
        {
            aniScrollNum.Play("Flashing_Animation");
        }
    }

    public void PlayRollingAudioEffect() 
    {
        AudioManager.Instance.SoundPlay(AudioType.Common_LoginAwardRoll, 1f);
    }

    public void OnClosePanel()
    {
        // Same string as m_loginAwardCountDownKey, so the countdown stops before the close event
        // and the pool close.
        TimerManager.Instance.UnRegister("LoginAward");

        dispatcher.Dispatch(LoginAwardEvent.CMD_Closed_View);
        m_manager.CloseView(PoolViewType.LoginAward_View);
    }

    /// <summary>
    /// Hides the rolling digits (alpha 0) and shows the original ones (alpha 1) at once through
    /// zero-duration fades, then resets their rectangles and hides the extra objects, the bubble
    /// and the label.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < imgNums.Length; i++)
        {
            imgNums[i].GetComponent<Image>().DOFade(0f, 0f);
            imgOriginalNums[i].GetComponent<Image>().DOFade(1f, 0f);

            _initNumsRect(imgOriginalNums[i]);
            _initNumsRect(imgNums[i]);
            ShowOriginalNums();
            _initHideObj();

            goGuidedBubble.SetActive(false);

            textGetAward.text = string.Empty;
        }
    }

    private void _initHideObj()
    {
        for (int i = 0; i < goHideObj.Count; i++)
        {
            if (null == goHideObj[i])
            {
                continue;
            }
            goHideObj[i].gameObject.SetActive(false);
        }
    }

    private void _initNumsRect (Image img) 
    {
        if (null != img.GetComponent<RectTransform>())
        {
            Vector2 vec2Pos = img.GetComponent<RectTransform>().anchoredPosition;
            vec2Pos.y = -28;
            img.GetComponent<RectTransform>().anchoredPosition = vec2Pos;
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(29, 52);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Also unregisters the countdown when the object is destroyed without OnClosePanel having
        // run.
        TimerManager.Instance.UnRegister(m_loginAwardCountDownKey);
    }
}
