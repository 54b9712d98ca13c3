/*
 * Lifecycle mediator for the pay-gift activity that calls updateListener with true on registration
 * and with false on removal, after the base class handling.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
public class PayGiftActivityMediator : EventMediator
{

	[Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener (true);

    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener (false);

    }

    void updateListener(bool toAdd)
    {
    }
}
