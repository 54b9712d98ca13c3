/*
 * Mediator that, while registered, listens for CMD_SHOW_SIGN_IN_REWARD_ANIMATION on its dispatcher
 * and makes SignAwardView play its get-award animation.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using ObdaVel.Main;
using ObdaVel;

public class SignAwardMeditor : EventMediator
{
    [Inject]
    public SignAwardView m_view { get; set; }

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
        // One call adds or removes the listener depending on toAdd, which keeps OnRegister and
        // OnRemove symmetric.
        dispatcher.UpdateListener(toAdd, SignAwardEvent.CMD_SHOW_SIGN_IN_REWARD_ANIMATION, _EventShowGetSignAwardCallBack);
    }

    private void _EventShowGetSignAwardCallBack()
    {
        m_view.ShowGetAwardAni();
     }
}
