/*
 * Switches the context view's EventSystem child off and back on, so it ends active and runs its
 * disable and enable callbacks. The event data is not read.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace ObdaVel.Main.InputStateEnableCommand
{
    public class EnableInputStateCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Transform tfSys = contextView.transform.Find("EventSystem");
            if(null != tfSys)
            {
                tfSys.gameObject.SetActive(false);
                tfSys.gameObject.SetActive(true);
            }
        }
    }
}
