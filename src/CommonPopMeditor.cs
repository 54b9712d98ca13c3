/*
 * Mediator for the injected CommonPopView. It calls updateListeners with true when registered and
 * with false when removed, so listener setup and teardown stay paired.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonPopMeditor : EventMediator
{
    [Inject]
    public CommonPopView m_view { get; set; }

    public override void OnRegister()
    {
        updateListeners(true);
    }

    public override void OnRemove()
    {
        updateListeners(false);
    }

    private void updateListeners(bool toAdd)
    {
    }
}
