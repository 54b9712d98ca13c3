/*
 * Mediator for VersionUpdateView. Its listener hook is empty, so registering it runs only the base
 * OnRegister and no events are bound.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using strange.extensions.context.api;
using ObdaVel;
using ObdaVel.Login;
using ObdaVel.GameCfg;
using ObdaVel.Lobby;

public class VersionUpdateMeditor : EventMediator
{
    [Inject]
    public VersionUpdateView m_view { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);
    }

    public override void OnRemove()
    {
        updateListener(false);
    }

    /// <summary>
    /// Called with true on register and false on remove; it adds and removes nothing.
    /// </summary>
    private void updateListener(bool toAdd)
    {
    }


}
