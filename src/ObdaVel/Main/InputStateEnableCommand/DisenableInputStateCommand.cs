/*
 * Turns the context view's EventSystem child on or off according to the bool carried in the event
 * data. A missing child is ignored.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.command.impl;

namespace ObdaVel.Main.InputStateEnableCommand
{
    public class DisenableInputStateCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            bool isEnable = (bool)(evt.data);
            Transform tfSys = contextView.transform.Find("EventSystem");
            if (null != tfSys)
            {
                tfSys.gameObject.SetActive(isEnable);
            }
        }
    }
}
