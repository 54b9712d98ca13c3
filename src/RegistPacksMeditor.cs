/*
 * Routes the registration-pack result to the view. The command dispatches
 * EVENT_SHOW_GET_REGIST_PACKS with a chip amount, and this mediator plays the claim sequence for a
 * non-zero amount or closes the panel for 0. The listener is added in OnRegister and removed in
 * OnRemove.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


using ObdaVel;
using ObdaVel.Main;
using ObdaVel.GameCfg;
using ObdaVel.Lobby;

public class RegistPacksMeditor : EventMediator
{
    private int requestCount = 0;

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject]
    public RegistPacksView m_view { get; set; }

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
        dispatcher.UpdateListener(toAdd, RegistPacksEvent.EVENT_SHOW_GET_REGIST_PACKS, _EventShowGetRegistPacksCallBack);
    }

    private void _EventShowGetRegistPacksCallBack(IEvent evt)
    {
        // A missing event or payload counts as 0. Any other payload must be a boxed int, which is
        // what the command sends.
        int coin = (evt != null && evt.data != null) ? (int)evt.data : 0;
        if (coin != 0)
        {
            m_view.ShowGetRegistPacks(coin);

        }else
        {
            m_view.HideRegistPacks();
        }
    }
}
