/*
 * Mediates GoogleUpdateView through injection, calling updateListener(true) after base
 * registration and updateListener(false) after base removal, so that listener setup and teardown
 * stay paired with the mediator's lifetime.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace ObdaVel.Main.Download
{
    public class GoogleUpdateMediator : EventMediator
    {
        [Inject]
        public GoogleUpdateView view { get; set; }
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
        public strange.extensions.context.api.IContext m_context { get; set; }


        public GoogleUpdateMediator()
        {
  
        }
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
        void updateListener(bool toAdd)
        {
        
        }
    }
}
