/*
 * Connects the registration reward panel to its show event. While registered, it listens for
 * EVENT_SHOW_GET_REGIST_AWARD on the mediator's dispatcher and asks the view to display the
 * claimed reward. OnRegister adds the listener and OnRemove removes it through the same helper, so
 * the two must stay symmetric to keep callbacks off a removed view.
 */
using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;

using ObdaVel;
using ObdaVel.Main;
using Obdavel.Lobby;
using ObdaVel.DCenter;

public class RegistAwardMeditor : EventMediator
{
    [Inject]
    public RegistAwardView m_view { get; set; }

    [Inject]
    public IRegistAwardDataModel m_model { get; set; }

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
        dispatcher.UpdateListener(toAdd, RegistAwardEvent.EVENT_SHOW_GET_REGIST_AWARD, _EventShowGetRegistAwardCallBack);
    }

    void _EventShowGetRegistAwardCallBack()
    {
        m_view.ShowGetRegistAward();
    }
}
