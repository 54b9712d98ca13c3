/*
 * Lobby screen view: shows the player's name, chips and head, red-point badges, effect objects and
 * several countdowns, and turns button clicks into dispatched events or pooled dialogs opened
 * through the injected dialog pool manager. Start pushes the view onto the panel stack and runs
 * _init, which fills the UI and then defers a batch of server and popup requests to the end of the
 * frame through a coroutine. Three countdowns (login award, bankrupt discount, pay gift) are
 * registered with TimerManager under fixed keys, and OnDestroy unregisters all three. Most clicks
 * first pass through the ButtonGroup guard against repeated clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Gaple;
using Gaple.Table;
using ObdaVel;
using ObdaVel.Main;
using ObdaVel.Payment;
using ObdaVel.Lobby;
using ObdaVel.Lobby.Room;
using ObdaVel.UI;
using ObdaVel.Public;
using ObdaVel.Personal;
using ObdaVel.DCenter;

using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

/// <summary>
/// 大厅相关界面
/// </summary>
public class LobbyView : EventView
{
	#region Inspector 查看变量 
    public GameObject goPlayNow;  //开始游戏
    public GameObject goLobby;  //房间列表
    public GameObject goTeman;  //组牌
    public GameObject goSetting;//设置（领取破产补助）
	public GameObject goActivityRedPoint;//活动红点【右边按钮】
    private GameObject goTaskRedPoint;//任务红点【右边按钮】
    public GameObject goMsgRedPoint;//信息红点 【右边按钮】
	public GameObject goFriendRedPoint;//好友红点 【右边按钮】
    private GameObject goKnapsackRedPoint;//背包红点【右边按钮】
    private GameObject goMoreRedPoint;//更多红点【右边按钮】
    public GameObject goSettingRedPoint;//设置红点【右边按钮】
	public GameObject goFeedBackRedPoint;//反馈红点【右边按钮】
    public GameObject goLoginAward;     //登陆奖励入口
    /// <summary>
    /// Its wrap mode doubles as state: Loop means the award is ready to claim, and Once means it is
    /// counting down or already claimed.
    /// </summary>
    public Animation aniLoginAward;     //登陆奖励入口动画
    public GameObject goLoginAwardEffect;     //登陆奖励入口特效
    public Text textCountDownTime;  //登陆倒计时
    public GameObject goPersonalCenter;//个人中心
    public Text textMyselfName; //个人中心 用户名
    public Text textMyselfChips;//个人中心 Chips
    public Image imgHead;       //自己头像
	public GameObject goFeedBack;//反馈按钮
	public GameObject goRank;//排行榜按钮
	public GameObject goActivityCenter;//活动按钮
    public Transform tfAcitivityAwardAni;//活动领取动画操作
    public GameObject goActivityCenterEffect;//活动领取特效
	public GameObject goMessageCenter;//消息中心
    public GameObject goFirstPay;//首冲按钮
    public Transform tfFirstPayAnimation;//首冲按钮动画
    public GameObject goFirstPayEffect;//首冲按钮特效
    public GameObject goStore;//客户端商店
    /// <summary>
    /// Badge whose first child holds the discount Text; only UpdateStoreDiscount shows or hides it.
    /// </summary>
    public GameObject m_storeDiscount;//客户端商店折扣
    
	//破产+20%筹码 和 倒计时显示	
	public GameObject goBankruptIcon;//破产图标
	public Text textBankruptCountDownTime;//破产倒计时文本

    // 钻石竞赛
    public GameObject goDiamondWinnerIcon;
    
    // 游戏到航空币跳转入口
    private ButtonGroup _btnGroup;
    /// <summary>
    /// Shown or hidden in _init from the GameCfgMgr flag; its click opens the offline activity
    /// dialog.
    /// </summary>
    public GameObject goBtnOfflineActivity;

    //礼物商店按钮
    public Text m_PayGiftCountDownTime;//礼物倒计时文本
    public GameObject goPayGiftIcon;//礼物图标
    //所有特效对象
    private GameObject[] arrAllEffect;
    /// <summary>
    /// Found at runtime as the EF_Story child of goStore by _initEffectObj rather than assigned in
    /// the Inspector.
    /// </summary>
    private GameObject goStoreEffect;
    #endregion

    #region 私有字段
    private float time;

	//登陆奖励_倒计时时间
	private int m_loginAwardCountDownTime = -1;
	//倒计时KEY
	private string m_lobbyloginAwardCountDownKey = "ShowEnableGetLoginAward";
	//破产_倒计时时间
	private int m_bankruptDiscountCountDownTime = -1;
	//倒计时KEY
	private string m_lobbyBankruptCountDownKey = "lobbyBankruptCountDownKey";
	//请求破产/折扣信息
	internal string GET_BANKRUOT_DISCOUNT_INFO = "GET_BANKRUOT_DISCOUNT_INFO";

    /// <summary>
    /// Timer key for the pay gift countdown; like the other two keys, it is what OnDestroy uses to
    /// unregister the timer.
    /// </summary>
    private string m_PayGiftCountDownKey = "PayGiftCountDownKey";
    #endregion
    
    #region 注入对象
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }
    
    //上下文对象
    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }
    
    [Inject]
    public ILobbyHttpService m_service { get; set; }

    // 跳转接口
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }
    
    [Inject]
    public IRoomModel m_room_model { get; set; }
    //首冲活动数据
    [Inject]
    public IFirstPayModel m_firstpay_model { get; set; }
    //对象池管理器
    [Inject]
    public IDialogPoolManager m_manager { get; set; }
    // 登录礼物奖励数据服务接口
    [Inject]
    public Gaple.Lobby.ILoginAwardDataModel m_LoginAwardModel { get; set; }
    /// <summary>
    /// Read only by ShowDiamondIcon, for its HasDiamonWinner flag.
    /// </summary>
    [Inject]
    public IDiamondWinnerMainModel m_diamondMainModel { get; set; }
    #endregion

    /// <summary>
    /// base.Start runs first so the EventView base setup is done before _init reaches the injected
    /// dispatcher and models.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        PanelStackSingleton.Instance.PushFullPanelToStack(this.gameObject);
        _init();
    }

    private void _init()
    {
        // The whole setup sits in one try block, so an exception in any step is logged and every
        // later step is skipped, leaving the lobby partly set up.
        try
        {
            UpdateMyselfInfo();

            //抛出主界面打开事件
            if (ObdaVel.Basement.ReleaseConfig.G_CompatibleSwitch)
            {
                m_globalDispatcher.Dispatch(ObdaVel.Main.CompatibleEvent.EVENT_LOBBY_SCENE);
            }
			
            ShowOfflineActivityIcon(ObdaVel.GameCfg.GameCfgMgr.GetInstance().IsShowOfflineActivity);
            // The feedback badge is restored from the static LobbyRedPointRecord flag, which
            // outlives this view; InitRedPoint below hides it again, which is why it is set a
            // second time after the red-point loop.
            ShowRedPoint(goFeedBackRedPoint, LobbyRedPointRecord.isHaveFeedbackRedpoint);
            //按钮组件初始化
            _btnGroup = this.gameObject.GetComponent<ButtonGroup>();
            // The ButtonGroup is optional; without it _tryCheckBtnClicked lets every click
            // through.
            if (null != _btnGroup)
            {
                _btnGroup.InitAllButtons();
            }
            
            ShowDiamondIcon();
            // Starts hidden; ShowBankruptIcon is public so other code can turn it on later.
            ShowBankruptIcon(false);//初始化设置为隐藏
            //红点初始化
            InitRedPoint();
            // Cached red-point states from RedPointHelper are replayed only when there are any;
            // each entry goes through UpdateRedPoint, which ignores types that have no badge here.
            Dictionary<UserCommonMsgNotifyType, bool> dicInfo = ObdaVel.Pattern.Singleton<RedPointHelper>.Instance.GetAllRedPoint();
            if (null != dicInfo &&
                dicInfo.Count > 0)
            {
                _HideAllRedPoint();
                foreach (KeyValuePair<UserCommonMsgNotifyType, bool> item in dicInfo)
                {
                    UpdateRedPoint(item.Key, item.Value);
                }
            }
            ShowRedPoint(goFeedBackRedPoint, LobbyRedPointRecord.isHaveFeedbackRedpoint);
            m_globalDispatcher.Dispatch(LobbyEvent.EVENT_SHOW_LOGIN_AWARD_TIME);

            // Requests are deferred to the end of this frame by HandleEndOfFrame, while
            // _initEffectObj below still runs now, before the coroutine resumes.
            StartCoroutine(HandleEndOfFrame());
            _initEffectObj();
        }
        catch (Exception e)
        {
            TFDebugLog.Exception(e);
        }
    }
	
    //一些需要拆分到EndOfFrame内的请求
    IEnumerator HandleEndOfFrame()
    {
        // Waits until the end of the current frame; the dispatches below then run once, in this
        // order.
        yield return Yielders.EndOfFrame;
        //抛出首页事件
        m_globalDispatcher.Dispatch(LobbyEvent.EVENT_SHOW_HALL_POP_VIEW);
        // 登录奖励状态初始化
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_REQUEST_LOGIN_AWARDIN_INFO, 1);

        //玩家信息请求
        m_globalDispatcher.Dispatch(PersonalCenterEvent.CMD_REQUEST_USER_INFO);

        //请求商店折扣
        m_globalDispatcher.Dispatch(StoreEvent.Event_Update_Discount);

        m_globalDispatcher.Dispatch(LobbyEvent.CMD_SHOW_BANKRUPT_TIP);

        m_globalDispatcher.Dispatch(MainEvent.CMD_CHECK_UPGRADE);

        //首冲按钮
        m_globalDispatcher.Dispatch(FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON);
        // Activity data is requested directly from the ActivityCenterHttpService singleton rather
        // than through the dispatcher.
        ActivityCenterHttpService.Instance.RequestActivityData();
    }

    //每次进入大厅取下存储点
    private void _initEffectObj()
    {
        // goStore may be unassigned; the store effect then stays null, which
        // HideEffectBeforeSwitchScence tolerates by skipping null entries.
        if(null != goStore)
        {
            Transform tfStory = goStore.transform.Find("EF_Story");
            if(null != tfStory)
            {
                goStoreEffect = tfStory.gameObject;
            }
        }
        // Collects the four effect objects, any of which may be null; the array is rebuilt each
        // time the lobby initialises.
        arrAllEffect = new GameObject[]{ goLoginAwardEffect, goFirstPayEffect, goActivityCenterEffect, goStoreEffect};
    }

    //隐藏所有特效
    public void HideEffectBeforeSwitchScence()
    {
        // Requires _initEffectObj to have run, since arrAllEffect is null until then.
        for(int nIndex = 0; nIndex < arrAllEffect.Length; ++nIndex)
        {
            GameObject goTemp = arrAllEffect[nIndex];
            if(null == goTemp)
            {
                continue;
            }

            goTemp.SetActive(false);
        }
    }

    public void ShowLoginAwardEffect(bool bShow)
    {
        if (null == goLoginAwardEffect)
        {
            TFDebugLog.Error("LobbyView:ShowLoginAwardEffect,goLoginAwardEffect is null.");
            return;
        }

        goLoginAwardEffect.SetActive(bShow);
    }

    public void ShowActivityCenterEffect(bool bShow)
    {
        if (null == goActivityCenterEffect)
        {
            TFDebugLog.Error("LobbyView:ShowLoginAwardEffect,goActivityCenterEffect is null.");
            return;
        }

        goActivityCenterEffect.SetActive(bShow);
    }

    /// <summary>
    /// 显示钻石竞赛图标
    /// </summary>
    public void ShowDiamondIcon()
    {
        if (null == goDiamondWinnerIcon)
        {
            TFDebugLog.Error("LobbyView:ShowBankruptIcon,ShowDiamondIcon is null.");
            return;
        }
        // Visibility follows the model flag at the moment of the call; calling this again
        // refreshes it.
        goDiamondWinnerIcon.SetActive(this.m_diamondMainModel.HasDiamonWinner);
    }

    #region 破产折扣UI相关
    public void ShowBankruptIcon(bool bShow)
    {
        if (null == goBankruptIcon)
        {
            TFDebugLog.Error("LobbyView:ShowBankruptIcon,goBankruptIcon is null.");
            return;
        }

        goBankruptIcon.SetActive(bShow);
    }
    #endregion

    #region 礼物商店UI相关
    public void ShowPayGiftIcon(bool bShow)
    {
        if (null == goPayGiftIcon)
        {
            TFDebugLog.Error("LobbyView:ShowPayGiftIcon,goPayGiftIcon is null.");
            return;
        }

        goPayGiftIcon.SetActive(bShow);
    }
    /// <summary>
    /// 礼物商店倒计时
    /// </summary>
    /// <param name="totalCountDowmTime"></param>
    public void PayGiftCountDown(int totalCountDowmTime)
    {
        if (null == m_PayGiftCountDownTime)
            return;
        int tempSecond = totalCountDowmTime;
        // Registers a one-second tick under the pay gift key; the closure keeps the remaining
        // seconds in its own local tempSecond, not in a field. Each tick decrements first and then
        // displays, so a total of 3 shows 2, 1, then 0 and never goes below zero; the end callback
        // hides the gift icon.
        TimerManager.Instance.Register(m_PayGiftCountDownKey, totalCountDowmTime, 1f//每1s回调
            , (p) =>//回调
            {
                if (tempSecond >= 1)
                {
                    --tempSecond;
                }
                m_PayGiftCountDownTime.text = FormatUtility.GetHourMinuteSecondString(tempSecond);
            }
            , () =>//回调终止时
            {
                ShowPayGiftIcon(false);
            }
            );
    }

    #endregion

    /// <summary>
    /// 更新用户信息
    /// </summary>
    public void UpdateMyselfInfo()
    {
        // Each label is null-checked, so the view works with any of the three personal-center
        // widgets unassigned.
        if (null != imgHead)
        {
            ImageHelper.Instance.UpdateSelfHeadImage(imgHead, null, "user_head_img_");
        }

        if (null != textMyselfName)
        {
            textMyselfName.text = GlobalUserBaseInfo.GetInstance().GetUserInfo().userName;
        }
        UpdateMyselfChips();
    }
    
    /// <summary>
    /// 更新个人筹码信息
    /// </summary>
    public void UpdateMyselfChips()
    {
        if (null != textMyselfChips)
        {
            textMyselfChips.text = FormatUtility.GetFormatOmitChipsNum(GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips, true, 2);
        }
    }
		
	//防止连击
	bool _tryCheckBtnClicked(GameObject obj)
	{
		// A missing ButtonGroup or object counts as allowed, so the click proceeds; otherwise
		// ButtonGroup decides whether this click is accepted.
		if(null == _btnGroup || null == obj)
			return true;
		return _btnGroup.TryOnClicked (obj);
	}

    #region 红点部分
    //红点初始化
    private void InitRedPoint()
    {
        // Everything starts hidden; the activity badge goes through UpdateActivityAwardState,
        // which turns off both the effect and the spine animation.
        ShowRedPoint(goActivityRedPoint, false);
        UpdateActivityAwardState(false);
        ShowRedPoint(goFriendRedPoint, false);
        ShowRedPoint(goMsgRedPoint, false);
        ShowRedPoint(goFeedBackRedPoint, false);
        ShowRedPoint(goSettingRedPoint, false);
    }
	//活动领取状态
    public void UpdateActivityAwardState(bool isPlayAni)
	{
        // The effect is toggled even when the animation transform is missing; only the spine step
        // is skipped in that case.
        ShowActivityCenterEffect(isPlayAni);
        if (null == tfAcitivityAwardAni)
        {
            TFDebugLog.Error("LobbyView:UpdateActivityAwardState,tfAcitivityAwardAni is null.");
            return;
        }
        // Same spine helper and argument pattern as UpdateFirstPayAwardAnimation, with a different
        // animation name and target.
        CommonTool.PlaySpineAni("ActivityCenter", tfAcitivityAwardAni, isPlayAni, null, false, isPlayAni);
	}
    #endregion

    #region 破产

    /// <summary>
    /// 每frame的需要调用的倒数处理
    /// </summary>
    /// <param name="deltaTime"></param>
    public void UpdateBankruptDiscountCountDown(int deltaTime)
    {
        // A non-positive value means no discount countdown is running, so nothing is registered
        // again.
        if (m_bankruptDiscountCountDownTime <= 0)
        {
            return;
        }

        // Clamps at zero: remaining 5 with deltaTime 8 gives 0 rather than -3, and that value
        // restarts the timer through BankruptDiscountCountDown.
        int temp = (m_bankruptDiscountCountDownTime - deltaTime) > 0 ? (m_bankruptDiscountCountDownTime - deltaTime) : 0;
        BankruptDiscountCountDown(temp);
    }
    //countdown
    public void BankruptDiscountCountDown(int totalCountDowmTime)
    {
        if (null == textBankruptCountDownTime)
        {
            return;
        }

        // This field is both the displayed value and what GetCurBankruptCountDown and
        // OnClickBankruptBtn report; it is set before registering so the first tick decrements
        // from the new total.
        m_bankruptDiscountCountDownTime = totalCountDowmTime;

        //倒计时处理
        TimerManager.Instance.Register(m_lobbyBankruptCountDownKey, m_bankruptDiscountCountDownTime, 1.0f, _bankruptDiscountCountDownIntervalCallback, _bankruptDiscountCountDownEndCallback);
    }

    private void _bankruptDiscountCountDownIntervalCallback(int i)
    {
        // Decrements, then displays, stopping at zero: from 3 the text goes to 2, 1, then 0.
        if (m_bankruptDiscountCountDownTime >= 1)
        {
            --m_bankruptDiscountCountDownTime;
        }
        if (null != textBankruptCountDownTime)
        {
            textBankruptCountDownTime.text = FormatUtility.GetHourMinuteSecondString(m_bankruptDiscountCountDownTime);
        }
    }

    private void _bankruptDiscountCountDownEndCallback()
    {
        ShowBankruptIcon(false);
        // Sends the state change with no payload, whereas OnClickBankruptBtn sends the remaining
        // seconds with the same event.
        m_globalDispatcher.Dispatch(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE);
    }

    #endregion

    #region 登陆奖励倒计时
    /// <summary>
    /// 每frame的需要调用的倒数处理
    /// </summary>
    /// <param name="deltaTime"></param>
    public void UpdateLoginAwardCountDown(int deltaTime)
    {
        // A non-positive remaining time means the award countdown is finished or never started, so
        // the tick is ignored.
        if (m_loginAwardCountDownTime <= 0)
        {
            return;
        }

        // Same clamp as the bankrupt countdown: 10 remaining with deltaTime 15 restarts at 0.
        int temp = (m_loginAwardCountDownTime - deltaTime) > 0 ? (m_loginAwardCountDownTime - deltaTime) : 0;
        SetCountDown(temp);
    }

    //countdown
    public void SetCountDown(int totalCountDowmTime)
    {
        // Negative totals are ignored, but zero is accepted and still registered.
        if (totalCountDowmTime < 0)
        {
            return;
        }
        if (null == textCountDownTime)
        {
            return;
        }

        textCountDownTime.text = FormatUtility.GetHourMinuteSecondString(m_loginAwardCountDownTime);

        m_loginAwardCountDownTime = totalCountDowmTime;

        // While time remains, the entry effect is turned off and the animation is set to play
        // once, which is the idle look until the countdown ends.
        if (m_loginAwardCountDownTime > 0 && aniLoginAward != null)
        {
            //播放静态的动画
            ShowLoginAwardEffect(false);
            aniLoginAward.wrapMode = WrapMode.Once;
        }
        //倒计时处理
        TimerManager.Instance.Register(m_lobbyloginAwardCountDownKey, m_loginAwardCountDownTime, 1.0f, _CountDownIntervalCallback, _CountDownEndCallback);
    }

    private void _CountDownIntervalCallback(int i)
    {
        if (null != textCountDownTime)
        {
            textCountDownTime.text = FormatUtility.GetHourMinuteSecondString(m_loginAwardCountDownTime);
        }
        // The last 180 seconds are shown in bold; the check runs before the decrement, so it uses
        // the value just displayed.
        if (m_loginAwardCountDownTime <= 180)
        {
            textCountDownTime.fontStyle = FontStyle.Bold;
        }
        else if (m_loginAwardCountDownTime > 180)
        {
            textCountDownTime.fontStyle = FontStyle.Normal;
        }

        //小于1的时候不需要再减了
        if (m_loginAwardCountDownTime >= 1)
        {
            --m_loginAwardCountDownTime;
        }
    }

    /// <summary>
    /// The effect and the looping animation mark the award as claimable, the label changes to the
    /// Reward text, and the remaining time is saved through the dispatcher.
    /// </summary>
    private void _CountDownEndCallback()
    {
        if (aniLoginAward != null)
        {
            ShowLoginAwardEffect(true);
            aniLoginAward.Play();
            aniLoginAward.wrapMode = WrapMode.Loop;
        }
        textCountDownTime.text = "Reward";
        //存储时间
        LoginAwardSaveTime();
    }

    /// <summary>
    /// Unity calls this on every reactivation, including the off/on toggle in ShowLobbyEnter;
    /// because Loop marks a claimable award, the animation is restarted only when an award is
    /// waiting.
    /// </summary>
    public void OnEnable()
    {
        if(null == aniLoginAward)
        {
            return;
        }
        if(aniLoginAward.wrapMode == WrapMode.Loop)
        {
            aniLoginAward.Play();
        }
    }

    public void LoginAwardSaveTime()
    {
        // The payload is the remaining seconds currently held in the field.
        m_globalDispatcher.Dispatch(LoginAwardEvent.CMD_LOGIN_AWAR_SAVE_TIME, m_loginAwardCountDownTime);
    }

    #endregion

    /// <summary>
    /// 领取完毕
    /// </summary>
    public void FinishGetLoginAward()
    {
        // The label is reset only when the animation is assigned; switching the wrap mode back to
        // Once also stops OnEnable from restarting the animation.
        if (null != aniLoginAward)
        {
            ShowLoginAwardEffect(false);
            aniLoginAward.wrapMode = WrapMode.Once;
            textCountDownTime.text = "Bonus";
        }
    }

    public void ShowRegistAwardPanel()
    {
        //弹出新手注册礼包
        m_manager.OpenView(PoolViewType.RegisterAward_View);
    }

    public void OnClickLoginAwardBtn()
    {
        if (!_tryCheckBtnClicked(goLoginAward))
            return;
        //设置大厅中算出来的倒计时时间存储
        LoginAwardSaveTime();
        //弹出登录礼物面板
        m_manager.OpenView(PoolViewType.LoginAward_View);
    }

    public void ShowSignPanle()
    {
        //弹出签到界面
        m_manager.OpenView(PoolViewType.SignAward_View);
    }

    public void OnClickOfflineActivityBtn()
    {
        // Unlike most clicks, this one skips the ButtonGroup guard and only checks that its button
        // exists.
        if (null == goBtnOfflineActivity) {
            TFDebugLog.Error("LobbyView | OnClickOfflineActivityBtn|goBtnOfflineActivity is null");
            return;
        }

        m_manager.OpenView(PoolViewType.OfflineActivity_View);
    }

    /// <summary>
    /// 破产+20%筹码
    /// </summary>
    public void OnClickBankruptBtn()
    {
        // The click guard uses goSetting, the same object that OnClickPayAwardBtn and
        // OnClickSetting use.
        if (!_tryCheckBtnClicked(goSetting))
            return;
        // Passes the current remaining bankrupt seconds before the discount dialog opens.
        m_globalDispatcher.Dispatch(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, m_bankruptDiscountCountDownTime);
        //弹出破产折扣界面
        m_manager.OpenView(PoolViewType.Bankrupt_Discount_View);
    }

    public void OnClickPayAwardBtn()
    {
        if (!_tryCheckBtnClicked(goSetting))
            return;
        //弹出礼物商店界面
        m_globalDispatcher.Dispatch(PayGiftActivityEvent.OPEN_VIEW);
    }

    public int GetCurBankruptCountDown()
    {
        return m_bankruptDiscountCountDownTime;
    }

    public void OnClickSetting()
    {
        if (!_tryCheckBtnClicked(goSetting))
            return;
        m_manager.OpenView(PoolViewType.SettingCenter_View);
    }
    
    public void OnClickGoFeedbackBtn()
    {
        if (!_tryCheckBtnClicked(goFeedBack))
            return;
		//更新未读的反馈信息
		LobbyRedPointRecord.isHaveFeedbackRedpoint = false;
		ShowRedPoint(goFeedBackRedPoint, LobbyRedPointRecord.isHaveFeedbackRedpoint);
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_FEEDBACK_BTN);
    }
    
    public void OnClickGoRankBtn()
    {        
        if (!_tryCheckBtnClicked(goRank))
            return;
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_RANK_BTN);
    }
    
    public void OnClickGoPersonalCenterBtn()
    {
        if (!_tryCheckBtnClicked(goPersonalCenter))
            return;
		// Marks the personal center as the entry point for the user gifts view before asking to
		// open the personal center.
		m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_User_Gifts, EntryUserGiftsStatus.Entry_PersonalCenter);
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_PERSONALCENTER_BTN);
    }

    public void OnClickPlayNow()
    {
        if (!_tryCheckBtnClicked(goPlayNow))
            return;

        m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_PLAYNOW_BTN);
    }   

    public void OnClickGoRoomList()
    {
        if (!_tryCheckBtnClicked(goLobby))
            return;

        // Sets the button's scale back to one before the event goes out, as the store click does
        // too.
        goLobby.transform.GetComponent<RectTransform>().localScale = Vector3.one;
        //抛出首页来回打开、关闭玩家道具面板事件
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_CLICK_LOBBBY__BTN);
    }

    public void OnClickActivityBtn()
    {
        if (!_tryCheckBtnClicked(goActivityCenter))
            return;

        m_manager.OpenView(PoolViewType.Activity_View);
    }

    public void OnClickFirstPayBtn()
    {
        if (!_tryCheckBtnClicked(goFirstPay))
            return;

        m_manager.OpenView(PoolViewType.FirstPay_View);
    }

    public void UpdateFirstPayAwardAnimation(bool isPlayAni)
    {
        if(null == tfFirstPayAnimation)
        {
            TFDebugLog.Error("LobbyView:UpdateFirstPayAward,tfFirstPayAnimation is null.");
            return; 
        }
        CommonTool.PlaySpineAni("animation", tfFirstPayAnimation, isPlayAni, null, false, isPlayAni);
    }

    public void SwitchFirstPayButton()
    {
        if(null == goFirstPay)
        {
            TFDebugLog.Error("Close First pay button failed, goFirstPay = null");
            return;
        }
        // CLOSED_BUTTON hides the button; OPENED_CHANGE shows it with effect and animation; any
        // other value shows it still.
        if (m_firstpay_model.GetSwitchValue() == FirstPaySwitch.CLOSED_BUTTON)
        {
            goFirstPay.SetActive(false);
            return;
        }
        if(m_firstpay_model.GetSwitchValue() == FirstPaySwitch.OPENED_CHANGE)
        {
            goFirstPay.SetActive(true);
            goFirstPayEffect.SetActive(true);
            UpdateFirstPayAwardAnimation(true);
        }
        else
        {
            goFirstPay.SetActive(true);
            goFirstPayEffect.SetActive(false);
            UpdateFirstPayAwardAnimation(false);
        }
    }

    public void OnClickMessageBtn()
    {
        if(!_tryCheckBtnClicked(goMessageCenter))
            return;
        m_globalDispatcher.Dispatch(MessageCenterEvent.Event_Open_View);
    }

    public void OnClickGoTeman()
    {
        if (!_tryCheckBtnClicked(goTeman))
            return;
        m_manager.OpenView(PoolViewType.Friend_View);
    }

    public void OnClickStoreBtn()
    {
        if (!_tryCheckBtnClicked(goStore))
            return;
        m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_StoreSystem);
        goStore.transform.GetComponent<RectTransform>().localScale = Vector3.one;
		// The store view receives the context and this lobby GameObject together as an object
		// array payload.
		object[] datas = new object[]{m_context, gameObject};
        m_globalDispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event, datas);
    }

    #region 红点显示

    /// <summary>
    /// Unlike InitRedPoint, this leaves the setting badge alone, since UpdateRedPoint has no type
    /// that drives it.
    /// </summary>
    private void _HideAllRedPoint()
    {
        ShowRedPoint(goMsgRedPoint, false);
        ShowRedPoint(goFriendRedPoint, false);
        UpdateActivityAwardState(false);
        ShowRedPoint(goFeedBackRedPoint, false);
    }

    public void ShowOfflineActivityIcon(bool bShow)
    {
        if (goBtnOfflineActivity != null)
            goBtnOfflineActivity.SetActive(bShow);
    }

    /// <summary>
    /// 显示红点,根据isShow的标记，显示或者隐藏红点
    /// </summary>
	/// <param name="goRedPoint">红点对象</param>
    /// <param name="isShow">显示隐藏标记</param>
    public void ShowRedPoint(GameObject goRedPoint, bool isShow)
    {                
        if (null == goRedPoint)
        {
            return;
        }

        if(null != goRedPoint)
            goRedPoint.SetActive(isShow);
    }

    /// <summary>
    /// Maps a notify type to its badge: three activity types share the activity effect and
    /// animation, the feedback type also updates the static record, and the other listed types and
    /// any unknown type do nothing.
    /// </summary>
    public void UpdateRedPoint(UserCommonMsgNotifyType type, bool bIsShow)
    {
        switch (type)
        {
            case UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE:

                ShowRedPoint(goMsgRedPoint, bIsShow);

                break;

            case UserCommonMsgNotifyType.USER_FRIEND_MESSAGE:

                ShowRedPoint(goFriendRedPoint, bIsShow);

                break;

            case UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE:
            case UserCommonMsgNotifyType.USER_NEW_ACTIVITY_AWARD:
            case UserCommonMsgNotifyType.USER_HAS_NEW_ACTIVITY:
                UpdateActivityAwardState(bIsShow);
                break;
			//最新的反馈红点
		    case UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH:
			{
				ShowRedPoint(goFeedBackRedPoint, bIsShow);
				//防止界面被卸载了，状态无法保持
				LobbyRedPointRecord.isHaveFeedbackRedpoint = bIsShow;
				break;
		    }
                
            case UserCommonMsgNotifyType.USER_SYSTEM_BROADCAST:
                break;

            case UserCommonMsgNotifyType.USER_RCV_NEW_PHPOTO:
                break;

            case UserCommonMsgNotifyType.USER_WORLD_LOUD_SPEAKER:
                break;
            case UserCommonMsgNotifyType.USER_DC_NOTIFY_AWARD_TIPS_DLG:
                break;
            default:
                break;
        }
    }
    #endregion

    public void ShowCommingSoonTips()
    {
        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("PersonalCenter.RemainDevelop"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
    }

    /// <summary>
    /// 大厅动画退出
    /// </summary>
    public float ShowLobbyOutAni()
    {
        // Returns the Lobby_Out clip length in seconds, or 0 when the object has no Animation
        // component.
        Animation tempAnim = this.GetComponent<Animation>();
        if (null != tempAnim)
        {
            tempAnim.Play("Lobby_Out");
            return tempAnim["Lobby_Out"].clip.length;
        }
        return 0;
    }

    //大厅进入动画
    public void ShowLobbyEnter()
    {
        // Turning the object off and on makes Unity run OnDisable and then OnEnable, replaying
        // components that start on enable as well as this view's OnEnable.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void UpdateStoreDiscount(int nDiscount)
    {
        if(null == m_storeDiscount)
        {
            return;
        }

        // Zero or a negative value hides the badge; a positive value such as 30 is shown as "30%"
        // in the first child's Text.
        if(nDiscount <= 0)
        {
            m_storeDiscount.SetActive(false);
            return;
        }

        Transform tfRate = m_storeDiscount.transform.GetChild(0);
        if(null == tfRate)
        {
            return;
        }

        Text tempText = tfRate.GetComponent<Text>();
        if(null == tempText)
        {
            return;
        }

        m_storeDiscount.SetActive(true);
        tempText.text = string.Format("{0}%", nDiscount);
    }
    
	/// <summary>
	/// Unregisters all three countdown keys so that no timer callback reaches this view's fields
	/// after it is destroyed.
	/// </summary>
	protected override void OnDestroy()
    {
        base.OnDestroy();
        TimerManager.Instance.UnRegister(m_lobbyloginAwardCountDownKey);
        TimerManager.Instance.UnRegister(m_lobbyBankruptCountDownKey);
        TimerManager.Instance.UnRegister(m_PayGiftCountDownKey);
    }
}
