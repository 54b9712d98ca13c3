/*
 * Settings panel view. On Start it fills the player's head image and name, sets the music and
 * sound toggle layouts from stored preferences, and shows the feedback and version red points with
 * the version text. The CDKey, feedback, account-switch, music and sound buttons dispatch on the
 * global context dispatcher. The version-update button uses the view's own dispatcher. Help and
 * close go through the dialog pool manager. The feedback red-point state lives in the static
 * LobbyRedPointRecord, so it outlasts the panel.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using ObdaVel;
using ObdaVel.Main;
using ObdaVel.Utils;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ObdaVel.Lobby;
using ObdaVel.DCenter;
using ObdaVel.Public;
using ObdaVel.GameCfg;
using Gaple;
using ObdaVel.Pattern;

public class SettingCenterView : EventView
{
    public GameObject goCancle;
    public GameObject goSwitchAccount;
    public GameObject goSoundEffect;
    public GameObject goLookHelp;
    public GameObject goBgMusic;
    public GameObject goVersionUpdate;
    public GameObject goCDKey;
    public Text textName;
    public CircleImage imgHead;
    /// <summary>
    /// Cached by InitSwitchState from the toggle objects. While these are null, the music and sound
    /// click handlers do nothing.
    /// </summary>
    private Animation aniMusic;
    private Animation aniSoundsEffect;
    public Text textNewestVersion;
    public Text textBuildTime;
    public GameObject goVersionUpdateRedPoint = null;
    public GameObject goFeedbackRedPoint = null;

    /// <summary>
    /// Event key sent on the view's local dispatcher, unlike most buttons here, which use
    /// g_dispatcher.
    /// </summary>
    internal string Click_Version_Update_Btn = "Click_Version_Update_Btn";

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    protected override void Start()
    {
        base.Start();

        // InitSwitchState runs here after base.Start and caches the Animation components that the
        // toggle click handlers need.
        OnEnter();
        InitSwitchState();
        _showFeedbackRedpoint();
        _showVersionInfo();
    }

    public void OnEnter()
    {
        ImageHelper.Instance.UpdateSelfHeadCircleImage(imgHead, null, "user_head_img_");
        _initMyselfInfo();
    }

    private void _initMyselfInfo()
    {
        string userName = GlobalUserBaseInfo.GetInstance().GetUserInfo().userName;
        textName.text = FormatUtility.GetOmitedName(userName);

        // GetChild(0) requires goCancle to have at least one child; that child's Image is reset to
        // white.
        Image imgBgHighlight = goCancle.transform.GetChild(0).GetComponent<Image>();
        if (null != imgBgHighlight)
        {
            imgBgHighlight.color = Color.white;
        }
    }

    private void _showFeedbackRedpoint()
    {
        goFeedbackRedPoint.SetActive(LobbyRedPointRecord.isHaveFeedbackRedpoint);
    }

    private void _showVersionInfo()
    {
        UpdateVersionInfo uvm = GlobalUpdateInfo.Instance.GetUpdateUserInfo();
        // The red point shows whenever the current version string differs from the reported one,
        // in either direction; a null CurrentVersion differs from any reported one.
        if (string.Equals(uvm.CurrentVersion, uvm.Version))
        {
            goVersionUpdateRedPoint.SetActive(false);
        }
        else
        {
            goVersionUpdateRedPoint.SetActive(true);
        }

        string version = uvm.CurrentVersion;
        if (string.IsNullOrEmpty(version))
        {
            // Falls back to MainConfig's version string when the update info's current version is
            // null or empty.
            version = Singleton<MainConfig>.Instance.VersionStr;
        }
        textNewestVersion.text = string.Format("Version:{0}", version);
    }

    /// <summary>
    /// 更新红点
    /// </summary>
    public void UpdateRedPoint(UserCommonMsgNotifyType type, bool bIsShow)
    {
        // Only the feedback-handled notification affects this panel. The static record is updated
        // as well, so a reopened panel shows the same state through _showFeedbackRedpoint.
        if (type != UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH)
        {
            return;
        }

        LobbyRedPointRecord.isHaveFeedbackRedpoint = bIsShow;
        goFeedbackRedPoint.SetActive(bIsShow);
    }

    /// <summary>
    /// 初始化开关按钮的位置
    /// </summary>
    private void InitSwitchState()
    {
        aniMusic = goBgMusic.GetComponent<Animation>();
        aniSoundsEffect = goSoundEffect.GetComponent<Animation>();
        InitSwitchState(goBgMusic, PlayerPrefsHelper.GetInstance().GetBgMusicOpen());
		InitSwitchState(goSoundEffect, PlayerPrefsHelper.GetInstance().GetSoundsEffectOpen());
    }

    /// <summary>
    /// Places the toggle without animation. When on, the background is 124.5 wide at x 62.25 and
    /// the highlight is at x 32.4. When off, the background is 30 wide at x -31.5 and the highlight
    /// is at x -32. Missing children named Image_ON_BG or Image_Highlight make Find return null,
    /// and the GetComponent call then throws.
    /// </summary>
    private void InitSwitchState(GameObject go, bool isOpen)
    {
        RectTransform rectBg = go.transform.Find("Image_ON_BG").GetComponent<RectTransform>();
        RectTransform rectHighLight = go.transform.Find("Image_Highlight").GetComponent<RectTransform>();
        Vector2 bgSize = rectBg.sizeDelta;
        Vector3 bgPos = rectBg.anchoredPosition;
        Vector3 highLight = rectHighLight.anchoredPosition;
        if (isOpen)
        {
            highLight.x = 32.4f;
            bgPos.x = 62.25f;
            bgSize.x = 124.5f;
        }
        else
        {
            highLight.x = -32f;
            bgPos.x = -31.5f;
            bgSize.x = 30f;
        }
        rectBg.sizeDelta = bgSize;
        rectBg.anchoredPosition = bgPos;
        rectHighLight.anchoredPosition = highLight;
    }

    public void ClickCDKey(GameObject go)
    {
        g_dispatcher.Dispatch(LobbyEvent.CMD_CLICK_CDKEY_BTN);
    }

    public void ClickVersionUpdate()
    {
        dispatcher.Dispatch(Click_Version_Update_Btn);
    }

    public void ClickLookHelpBtn(GameObject go)
    {
        Image imgHighLight = go.transform.Find("Image_Highlight").GetComponent<Image>();
        if (null != imgHighLight)
        {
            imgHighLight.color = Color.white;
        }

        Text textColorHighLight = go.transform.Find("Text_Highlight").GetComponent<Text>();
        if (null != textColorHighLight)
        {
            // RGB 178/120/78 scaled into Unity's 0..1 colour range.
            textColorHighLight.color = new Color(178 / 255.0f, 120 / 255.0f, 78 / 255.0f);
        }

        GameObject goView = m_manager.OpenView(PoolViewType.HelpPop_View);
        // flag is set to 0 before the null check, so it changes even when the view fails to open.
        HelpPopView.flag = 0;
        if (null == goView)
        {
            return;
        }

        Animation ani = goView.transform.GetComponent<Animation>();
        if (null != ani)
        {
            // The popup's Animation component is destroyed; Unity removes it at the end of the
            // current frame.
            GameObject.Destroy(ani);
        }
    }

    public void ClickFeedbackBtn(GameObject go)
    {
        Image imgHighLight = go.transform.Find("Image_Highlight").GetComponent<Image>();
        if (null != imgHighLight)
        {
            imgHighLight.color = Color.white;
        }

        Text textColorHighLight = go.transform.Find("Text_Highlight").GetComponent<Text>();
        if (null != textColorHighLight)
        {
            textColorHighLight.color = new Color(178 / 255.0f, 120 / 255.0f, 78 / 255.0f);
        }

        // Both the static record and the visible red point are cleared before the feedback command
        // goes out.
        LobbyRedPointRecord.isHaveFeedbackRedpoint = false;
        goFeedbackRedPoint.SetActive(false);
        g_dispatcher.Dispatch(LobbyEvent.CMD_CLICK_FEEDBACK_BTN);
    }

    public void ClickSwitchAccountBtn()
    {
        g_dispatcher.Dispatch(SettingCenterEvent.CMD_CLICK_SWITCH_ACCOUNT);
    }

    public void ClickBgMusicBtn(GameObject go)
    {
        _initBtnColor(go);
        // The stored preference is read, not the animation state, and the new value is its
        // inverse: stored true plays Switch_OFF and sends false. The preference is not written
        // here; the new value only goes to AudioManager and the dispatched event.
        bool isMusicOpen = PlayerPrefsHelper.GetInstance().GetBgMusicOpen();
        if (aniMusic != null)
        {
            if (isMusicOpen)
            {
                aniMusic.Play("Switch_OFF");
                isMusicOpen = false;
            }
            else
            {
                aniMusic.Play("Switch_ON");
                isMusicOpen = true;
            }
            AudioManager.Instance.SwitchBgMusicToggle(isMusicOpen);
            g_dispatcher.Dispatch(SettingCenterEvent.CMD_SET_BG_MUSCI_ON_OFF, isMusicOpen);
        }
    }

    public void ClickSoundEffectBtn(GameObject go)
    {
        _initBtnColor(go);
        // Same inverse-of-stored-value logic as the music toggle, applied to sound effects.
        bool isSoundEffect = PlayerPrefsHelper.GetInstance().GetSoundsEffectOpen();
        if (aniSoundsEffect != null)
        {
            if (isSoundEffect)
            {
                aniSoundsEffect.Play("Switch_OFF");
                isSoundEffect = false;
            }
            else
            {
                aniSoundsEffect.Play("Switch_ON");
                isSoundEffect = true;
            }
            AudioManager.Instance.SwitchAudioEffectToggle(isSoundEffect);
            g_dispatcher.Dispatch(SettingCenterEvent.CMD_SET_SOUNDS_EFFECT_ON_OFF, isSoundEffect);
        }
    }

    private void _initBtnColor(GameObject go)
    {
        Image imgHighLight = go.transform.Find("Image_Highlight").GetComponent<Image>();
        if (null == imgHighLight)
        {
            return;
        }
        imgHighLight.color = Color.white;
    }

    public void ClickCancleBtn()
    {
        CloseSettingCenterPanel();
    }

    public void CloseSettingCenterPanel()
    {
        // Closes this panel through the pool manager rather than destroying the GameObject
        // directly.
        m_manager.CloseView(PoolViewType.SettingCenter_View);
    }

    public void ShowTips()
    {
        // Shows the localised "CommonTips.AlreadyNewrstVersion" text as a middle tip with fade,
        // passing 2.0f as its duration argument.
        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.AlreadyNewrstVersion"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
    }
}
