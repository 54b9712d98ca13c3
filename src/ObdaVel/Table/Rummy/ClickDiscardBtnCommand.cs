/*
 * Forwards a discard-button click as the hand-card event EVENT_CLICK_DISCARD_BTN, with no data
 * attached.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;


namespace ObdaVel.Table.Rummy
{
    public class ClickDiscardBtnCommand : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_CLICK_DISCARD_BTN);
        }
    }
}
