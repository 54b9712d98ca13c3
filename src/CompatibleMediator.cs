/*
 * Connects the injected CompatibleView's handlers to three compatibility events while the mediator
 * is registered, and detaches them on removal.
 */
using strange.extensions.mediation.impl;
using ObdaVel.Main;

/// <summary>
/// Starts the auto-walkthrough steps of CompatibleView from the compatibility events.
/// </summary>
public class CompatibleMediator : EventMediator
{
    [Inject]
    public CompatibleView view { get; set; }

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
    /// One list serves both attach and detach, so an event added here is also removed when the view
    /// goes away.
    /// </summary>
    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, CompatibleEvent.CMD_AUTO_WORK, view.CompatibleAuto);
        dispatcher.UpdateListener(toAdd, CompatibleEvent.EVENT_LOBBY_SCENE, view.EnterLobby);
        dispatcher.UpdateListener(toAdd, CompatibleEvent.EVENT_GAPLE_SCENE, view.EnterGaple);
    }
}
