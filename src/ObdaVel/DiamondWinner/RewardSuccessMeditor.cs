/*
 * Mediator for the redemption success popup, bound to RewardSuccessView by injection; registering
 * and removing call _UpdateListener with true and false, so any subscriptions added there are set
 * up and torn down as a pair.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using ObdaVel.DiamondWinner;
using UnityEngine;

namespace ObdaVel.DiamondWinner
{
    public class RewardSuccessMeditor : EventMediator
    {
        [Inject]
        public RewardSuccessView m_view { get; set; }
        public override void OnRegister()
        {
            base.OnRegister();
            // The toggle runs after base.OnRegister here, and after base.OnRemove on removal.
            this._UpdateListener(true);
        }
        public override void OnRemove()
        {
            base.OnRemove();
            this._UpdateListener(false);
        }
        
        /// <summary>
        /// Nothing is subscribed, so registering and removing this mediator have no effect on
        /// events.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            
        }
    }
}
