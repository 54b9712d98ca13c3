/*
 * Connects the lobby view to events from both the context's own dispatcher and the cross-context
 * dispatcher, turning each event into a call on the injected LobbyView. OnRegister and OnRemove
 * share one registration method that takes an add/remove flag, so the same handlers are added on
 * register and removed on remove. Most handlers forward straight to the view. Others first unpack
 * a payload (an object array, RedPointData, LoadSceneParam or a long) or ask an injected model for
 * the login award step or the store discount. One handler reads a countdown back from the view and
 * dispatches it as a command.
 */
using System;
using DCENTER = ObdaVel.DCenter;
using Main = ObdaVel.Main;
using MSG = GG_HallCmd.GG_EnumHallCmd;
using Lobby = Gaple.Lobby;
using ObdaVel.Public;

public class LobbyMediator : strange.extensions.mediation.impl.EventMediator
{
    public LobbyMediator()
    {
    }

    /// <summary>
    /// Like the other [Inject] properties, this is filled by the framework before OnRegister runs,
    /// and updateListener depends on that because it uses these properties directly.
    /// </summary>
    [Inject]
    public LobbyView m_view
    {
        get;
        set;
    }
    [Inject]
    public Lobby.ILoginAwardDataModel m_login_award_model
    {
        get;
        set;
    }
    [Inject]
    public IFirstPayModel m_firstpayModel
    {
        get;
        set;
    }
    [Inject]
    public IRegistAwardDataModel m_regist_award_model
    {
        get;
        set;
    }
    [Inject]
    public ObdaVel.Payment.IPaymentModel m_storeModel
    {
        get;
        set;
    }
    [Inject]
    public ISceneStatus m_sceneStatus
    {
        get;
        set;
    }
	[Inject]
	public ObdaVel.Lobby.IHallPopViewMgr hallPopViewMgr {
		get;
		set;
	}

	/// <summary>
	/// Events on this dispatcher can come from other contexts, which is how chip changes and
	/// network errors reach the lobby.
	/// </summary>
	[Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
	public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_crossDispatcher {
		get;
		set;
	}

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener(false);
    }

    /// <summary>
    /// The same list serves adding (toAdd true) and removing (toAdd false), so every listener added
    /// in OnRegister is removed in OnRemove; a handler registered anywhere else would not get this
    /// pairing.
    /// </summary>
    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, Main.MainEvent.EVENT_LOAD_SCENE_COMPLETE, _EventLoadSceneCallBack);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_RETURN_LOBBY, _EventReturnLobbyCallBack);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_SHOW_SIGN_PANLE, _EventShowSignPanle);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_SHOW_LOGIN_AWARD_TIME, _EventShowLoginAwardTimeCallBack);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_SHOW_REGIST_AWARD_PANEL, _EventShowRegistAwardPanelCallBack);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_SHOW_RED_POINT, _EventUpdateRedPoint);
        dispatcher.UpdateListener(toAdd, Main.PersonalCenterEvent.EVENT_USER_INFO_UPDATED, _EventUpdateUserInfo);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_FINISH_GET_LOGIN_AWARD, _EventFinishGetLoginAward);

        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE, _EventMessageRedPoint);
        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_FRIEND_MESSAGE, _EventFriendMsgRedPoint);
        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_ACTIVITY_UPDATE, _EventActivityRedPoint);
        // USER_ACTIVITY_UPDATE, USER_NEW_ACTIVITY_AWARD and USER_HAS_NEW_ACTIVITY all go to one
        // handler, which always lights the USER_HAS_NEW_ACTIVITY red point.
        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_NEW_ACTIVITY_AWARD, _EventActivityRedPoint);
        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_HAS_NEW_ACTIVITY, _EventActivityRedPoint);
        dispatcher.UpdateListener(toAdd, DCENTER.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, _EventFeedBackRedPoint);

        dispatcher.UpdateListener(toAdd, ObdaVel.Payment.StoreEvent.Event_Update_Discount, _ShowStoreDiscount);
        dispatcher.UpdateListener(toAdd, Main.LobbyEvent.EVENT_ENTER_LOBBY, _EventEnterLobby);

		// Unlike the other handlers, these two are registered on the cross-context dispatcher
		// rather than the local one.
		m_crossDispatcher.UpdateListener(toAdd, MSG.GG_CMD_PLAYER_CHIPS_CHANGE, _OnPlayerChipsChanged);
		m_crossDispatcher.UpdateListener(toAdd, Main.MainEvent.EVENT_DCENTER_NETWORK_ERR, _EventNetWorkErrorCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON, _EventSwitchFirstPayButton);

        // 切换到后台和切换到前台的回调
        dispatcher.UpdateListener(toAdd, ObdaVel.Main.MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _eventUpdateSwitchBackgroundTimeCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.LobbyEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, _eventShowBankruptDiscountBtnCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN, _eventSaveBankruptCountDownBtn);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.LobbyEvent.EVENT_SHOW_PAY_GIFT_DISCOUNT_BTN, OnShowPayGiftBtn);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME, _loginAwardSaveTime);

        dispatcher.UpdateListener(toAdd, Main.MainEvent.LOAD_SCENE, _eventLoadScenceCallBack);
	}

	// Do something before load the scene
	private void _eventLoadScenceCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt) {

		// The as-cast gives null for any other payload type, and the strReplace access that
		// follows would then throw, so senders must pass a LoadSceneParam.
		ObdaVel.Main.LoadSceneParam param = evt.data as ObdaVel.Main.LoadSceneParam;

		// Effects are hidden only when the replacement scene name is exactly "Lobby"; string
		// Equals is case-sensitive here.
		if (param.strReplace.Equals("Lobby")) {

			m_view.HideEffectBeforeSwitchScence();
		}
	}

    private void OnShowPayGiftBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
    {
        // The payload must be an object array holding a bool at index 0 and an int at index 1, or
        // the unboxing casts throw; for example {true, 300} shows the icon and passes 300 to the
        // countdown.
        object[] param = ev.data as object[];

        bool show = (bool)param[0];

        int countdown = (int)param[1];

        m_view.ShowPayGiftIcon(show);

        m_view.PayGiftCountDown(countdown);

    }

    /// <summary>
    /// Registered without a parameter, so the event payload is not used.
    /// </summary>
    private void _loginAwardSaveTime()
    {
        m_view.LoginAwardSaveTime();
    }

    // 保存破产倒计时时间
    private void _eventSaveBankruptCountDownBtn(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        // Only a positive countdown is dispatched, so 0 or a negative value leaves the saved
        // bankrupt state unchanged.
        int countdown = m_view.GetCurBankruptCountDown();

        if (countdown > 0)
        {
            dispatcher.Dispatch(ObdaVel.Main.BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, countdown);
        }
    }

    private void _eventShowBankruptDiscountBtnCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        // Uses the same object-array layout as OnShowPayGiftBtn: a bool at index 0 for visibility
        // and an int at index 1 for the countdown.
        object[] param = evt.data as object[];

        bool show = (bool)param[0];

        int countdown = (int)param[1];

        m_view.ShowBankruptIcon(show);

        m_view.BankruptDiscountCountDown(countdown);

    }

    // 返回到前台时会调用
    private void _eventUpdateSwitchBackgroundTimeCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
        // 退到后台时间
        long lastBackGroundTime = (long)evt.data;

        // Convert.ToInt32 throws OverflowException when the long is outside the int range; the
        // same converted value also drives the bankrupt countdown below.
        m_view.UpdateLoginAwardCountDown(Convert.ToInt32(lastBackGroundTime));

        m_view.UpdateBankruptDiscountCountDown(Convert.ToInt32(lastBackGroundTime));
    }

    private void _EventLoadSceneCallBack()
    {
        if (m_sceneStatus.LastScene == SceneType.SCENE_LOGIN &&
            m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
        {

        }
    }

    private void _EventEnterLobby()
    {
        m_view.ShowLobbyEnter();
    }

    private void _EventNetWorkErrorCallBack()
    {
        // The message comes from the localization key CommonTips.BadNet and is shown as a top tip
        // with a fade-out-and-in appearance.
        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
    }

    private void _ShowStoreDiscount()
    {
        // -1 reaches the view when no store model is injected; otherwise the view gets the model's
        // maximum discount.
        int disCountMax = -1;
        if (m_storeModel != null)
        {
            disCountMax = m_storeModel.GetMaxDiscount();
        }
        m_view.UpdateStoreDiscount(disCountMax);
    }

    private void _EventFinishGetLoginAward()
    {
        m_view.FinishGetLoginAward();
    }

    private void _EventFeedBackRedPoint(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        // The payload is ignored and the point is always turned on; turning it off goes through
        // _EventUpdateRedPoint.
        m_view.UpdateRedPoint(DCENTER.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, true);
    }

    private void _EventActivityRedPoint(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        m_view.UpdateRedPoint(DCENTER.UserCommonMsgNotifyType.USER_HAS_NEW_ACTIVITY, true);
    }

    private void _EventMessageRedPoint(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        m_view.UpdateRedPoint(DCENTER.UserCommonMsgNotifyType.USER_SYSTEM_MESSAGE, true);
    }

    private void _EventFriendMsgRedPoint(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        m_view.UpdateRedPoint(DCENTER.UserCommonMsgNotifyType.USER_FRIEND_MESSAGE, true);
    }

    private void _EventUpdateRedPoint(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        // Both the red point type and its visibility come from the payload, so unlike the fixed
        // handlers above this one can also hide a point; a payload that is not RedPointData makes
        // data null and throws on eType.
        ObdaVel.RedPointData data = payload.data as ObdaVel.RedPointData;
        DCENTER.UserCommonMsgNotifyType type = (DCENTER.UserCommonMsgNotifyType)data.eType;
        bool isShow = data.bShow;
        m_view.UpdateRedPoint(type, isShow);
    }

    private void _EventShowRegistAwardPanelCallBack()
    {
        m_view.ShowRegistAwardPanel();
    }

    private void _EventShowLoginAwardTimeCallBack()
    {
        int step = m_login_award_model.GetStep();
        // A step above 3 counts as all awards collected; for example step 4 finishes the login
        // award, while step 3 shows the countdown from GetCurOutTime.
        if (step > 3)
        {
            m_view.FinishGetLoginAward();
        }
        else
        {
            m_view.SetCountDown(m_login_award_model.GetCurOutTime());
        }
    }

    private void _EventShowSignPanle()
    {
        m_view.ShowSignPanle();
    }

    private void _EventReturnLobbyCallBack()
    {
    }

    private void _EventUpdateUserInfo()
    {
        m_view.UpdateMyselfInfo();
    }

    private void _OnPlayerChipsChanged()
    {
        // The chip-change message from the cross-context dispatcher carries no data used here; the
        // view refreshes the chips on its own.
        m_view.UpdateMyselfChips();
    }

    private void _EventSwitchFirstPayButton()
    {
        m_view.SwitchFirstPayButton();
    }
}
