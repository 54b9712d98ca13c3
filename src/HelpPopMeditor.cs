/*
 * Adds and removes a handler for the help-pop appear event on the mediator's dispatcher, following
 * register and removal.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using ObdaVel.Main;

public class HelpPopMeditor : EventMediator
{
    [Inject]
    public HelpPopView m_view { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);
    }

    public override void OnRemove()
    {
        updateListener(false);
    }

    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, HelpPopEvent.Event_Appear_Help_Pop_Event, _Event_Appear_Help_Pop_CallBack);
    }

    private void _Event_Appear_Help_Pop_CallBack(IEvent evt)
    {
        object[] args = evt.data as object[];
        // evt.data must be an object array whose first item is a boxed int. Null data or any other
        // type throws here.
        int anPos = (int)args[0];
    }
}
