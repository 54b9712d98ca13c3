/*
 * Connects the chest button view to the login-award and activity events. On registration it adds
 * its handlers on three dispatchers: the local context dispatcher, the cross-context dispatcher
 * and the view's own dispatcher. On removal it takes the same set off again. The handlers first
 * write the static flags on ChestItemData for login award ready, login award ended and activity
 * award ready, and only then ask the view to refresh, so view methods such as InitChestList read
 * state that is already updated. A click on the login-award button passes the remaining time the
 * view reports to the login award model.
 */
using System;
using UnityEngine;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using IEvent = strange.extensions.dispatcher.eventdispatcher.api.IEvent;
using EventCallback = strange.extensions.dispatcher.eventdispatcher.api.EventCallback;
using EmptyCallback = strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback;
using EventDispatcher = strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher;
using ObdaVel.Public;
using ObdaVel.Lobby;


public class ChestListMediator : EventMediator {

    #region view property
    [Inject]
    public ChestBtnView m_view { get; set; }
    #endregion

    /// <summary>
    /// The activity red-point event arrives on this cross-context dispatcher rather than the local
    /// one, so it can be raised outside this mediator's context.
    /// </summary>
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }

    [Inject]
    public Gaple.Lobby.ILoginAwardDataModel m_login_award_model { get; set; }

    #region override base
    public override void OnRegister()
    {
        base.OnRegister();
        // Listeners are added after base registration and removed with the same list in OnRemove,
        // so each handler added here has a matching removal.
        updateListeners(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListeners(false);
    }

    /// <summary>
    /// One method serves both add and remove, keeping the two lists identical; a new event added
    /// only here is still removed on OnRemove.
    /// </summary>
    private void updateListeners(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, ObdaVel.Main.ChestEvent.EVENT_SAVE_LOGIN_AWARD_TIME, OnLoginAwardResponse);

		m_crossDispatcher.UpdateListener(toAdd, ObdaVel.Main.ChestEvent.EVENT_AVTIVITY_HAS_REDPOINT, _EventActivityRedPoint);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.ChestEvent.EVENT_GET_LOGIN_AWARD, OnGotLoginAward);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.ChestEvent.EVENT_AVTIVITY_CENTER_REDPOINT_STATE, _eventUpdateActivityCenterRedpointState);
        
        // This listener sits on the view's own dispatcher, keyed by the view's viewClickLoginAward
        // value, not on the context dispatcher.
        m_view.dispatcher.UpdateListener(toAdd, m_view.viewClickLoginAward, viewClickLoginAwardBtnCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _eventUpdateSwitchBackgroundTimeCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME, _loginAwardSaveTime);
 
    }

    private void _loginAwardSaveTime()
    {
        m_view.LoginAwardSaveTime();
    }

    /// <summary>
    /// The event data must be a boxed long, because casting a boxed int to long throws
    /// InvalidCastException; Convert.ToInt32 then throws OverflowException for values outside the
    /// int range.
    /// </summary>
    private void _eventUpdateSwitchBackgroundTimeCallBack(IEvent evt)
    {
        long curTime = (long)evt.data;
        m_view.UpdateLoginAwardCountDown(Convert.ToInt32(curTime));
    }

    private void viewClickLoginAwardBtnCallBack(IEvent evt)
    {
        // The data must be a boxed int holding the remaining time; it is stored in the login award
        // model unchanged.
        int remainTime = (int)evt.data;
        m_login_award_model.SetCurOutTime(remainTime);
    }

    #region Event Callback

    /// <summary>
    /// This always marks the activity award ready and turns on the red point, the ClickToGetAward
    /// text and the chest animation; the payload is not read.
    /// </summary>
    private void _EventActivityRedPoint(IEvent payload)
    {
        ChestItemData.isActivityAwardReady = true;
        m_view.ShowActivityRedPoint(true);
        m_view.goKegiatanState.GetComponent<UnityEngine.UI.Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
        m_view.UpdateChestBoxAniState(true);
    }

    private void OnLoginAwardResponse(IEvent evt)
    {
        // The end time is stored as received, then it picks the flags. For example, -1 means ended
        // and not ready, 0 means ready, and 30 means the countdown is still running and the award
        // is not ready. Other negatives such as -5 leave both flags as they were. InitChestList
        // runs in every case, after the flags are set.
        int endTime = (int)evt.data;
        ChestItemData.LoginAwardCountDownTimeBackGround = endTime;
        if (endTime == -1)
        {
            ChestItemData.isLoginAwardEnd = true;
            ChestItemData.isLoginAwardReady = false;
        }
        else if (endTime == 0)
        {
            ChestItemData.isLoginAwardReady = true;
        }
        else if (endTime > 0)
        {
            ChestItemData.isLoginAwardReady = false;
        }
        m_view.InitChestList();
    }

    private void OnGotLoginAward(IEvent evt)
    {
        // The flags are cleared before the view refreshes. A day above 3 also ends the login
        // award: day 4 sets isLoginAwardEnd, while day 3 leaves it unchanged.
        ChestItemData.isLoginAwardReady = false;
        m_view.ShowLoginAwardRedPoint(false);
        m_view.GetLoginAwardState();
        int day = (int)evt.data;
        if (day > 3)
        {
            ChestItemData.isLoginAwardEnd = true;
        }
    }

    void _eventUpdateActivityCenterRedpointState(IEvent evt)
    {
        // The bool payload drives the text key, the static flag, the red point and the chest
        // animation together, so all four agree. Unlike _EventActivityRedPoint, this handler can
        // also turn them off.
        bool isShowRedState = (bool)evt.data;
        if (isShowRedState)
        {
            m_view.goKegiatanState.GetComponent<UnityEngine.UI.Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
        }
        else
        {
            m_view.goKegiatanState.GetComponent<UnityEngine.UI.Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
        }
        ChestItemData.isActivityAwardReady = isShowRedState;
        m_view.ShowActivityRedPoint(isShowRedState);
        m_view.UpdateChestBoxAniState(isShowRedState);
    }


    #endregion
    #endregion

}
