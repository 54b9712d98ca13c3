/*
 * Forwards a stand-up button click as the service event Send_Apply_Standup_Event, with no data
 * attached.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;


namespace ObdaVel.Table.Rummy
{
    public class Send_Click_Stand_Up_Btn_Command : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(ServiceEvent.Send_Apply_Standup_Event);
        }
    }
}
