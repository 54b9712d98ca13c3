/*
 * Turns one request into two events in order: first the seat view's auto-stand-up event, then the
 * service event for applying auto-stand-up.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
namespace Gaple.Table.PopCommand
{
    public class Send_AutoStandUpNextGame_Command : strange.extensions.command.impl.EventCommand
    {
        public Send_AutoStandUpNextGame_Command() { }

        public override void Execute()
        {
            dispatcher.Dispatch(SeatViewEvent.Auto_Standup_Event);
            dispatcher.Dispatch(ServiceEvent.Send_Apply_Auto_Standup_Event);
        }
    }
}
