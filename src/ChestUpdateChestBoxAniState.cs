/*
 * Re-dispatches the triggering event's payload unchanged under
 * ButtonCtrlEvent.EVENT_UPDATE_CHEST_BOX_ANI_STATE.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Table.Rummy;

    public class ChestUpdateChestBoxAniState : EventCommand
    {
        public override void Execute()
        {
            this.dispatcher.Dispatch(ButtonCtrlEvent.EVENT_UPDATE_CHEST_BOX_ANI_STATE, this.evt.data);
        }
    }
