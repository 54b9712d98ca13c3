/*
 * Connects the login-award view to the application-wide dispatcher. Opening and closing the view
 * show and hide the posting tips, an award result triggers the view's award animation, and
 * returning to the foreground shortens the running countdown. updateListener(bool) adds every
 * listener on register and removes the same set on remove, which keeps the two lists matched.
 */
using System;
using Gaple;
using Gaple.Lobby;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Json;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Public;

public class LoginAwardMediator : EventMediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject]
    public LoginAwardView m_view { get; set; }

    [Inject]
    public ILoginAwardDataModel m_model { get; set; }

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

    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, LoginAwardEvent.EVENT_SHOW_GET_AWARD_OUT_TIME, _ShowOutTime);
        m_view.dispatcher.UpdateListener(toAdd, LoginAwardEvent.CMD_Opened_View, _OpenedView);
        m_view.dispatcher.UpdateListener(toAdd, LoginAwardEvent.CMD_Closed_View, _ClosedView);
        dispatcher.UpdateListener(toAdd, LoginAwardEvent.EVENT_SHOW_GET_AWARD_RES, _ShowGetAwardResCallBack);
        dispatcher.UpdateListener(toAdd, MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, _eventUpdateSwitchBackgroundTimeCallBack);
    }

    //更新退出的时候的时间点
    private void _eventUpdateSwitchBackgroundTimeCallBack(IEvent evt)
    {
        // The payload must be a boxed long, since unboxing it as any other type throws; it is
        // narrowed to int, and the view subtracts it from the remaining countdown.
        long time = (long)evt.data;
        m_view.UpdateLoginAwardCountDown(Convert.ToInt32(time));
    }

    private void _OpenedView(IEvent payload)
    {
        dispatcher.Dispatch(MyPostingTipsEvent.Show_Tips);
    }

    private void _ClosedView(IEvent payload)
    {
        dispatcher.Dispatch(MyPostingTipsEvent.Hide_Tips);
    }

    private void _ShowGetAwardResCallBack()
    {
        m_view.ShowAwardRes();
    }

    private void _ShowOutTime ()
    {
        m_view.dispatcher.RemoveListener(LoginAwardEvent.EVENT_SHOW_GET_AWARD_OUT_TIME, _ShowOutTime);
        // Restarts the view's countdown from the value the model currently stores.
        m_view.CountDown(m_model.GetCurOutTime());
    }
}
