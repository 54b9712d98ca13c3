/*
 * Opens the help popup by re-dispatching the click as Event_Appear_Help_Pop_Event, passing the
 * click's data through unchanged to whatever handles the popup.
 */
using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using ObdaVel.Main;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// deal with some event occur in rummy table.
    /// </summary>
    public class Send_Click_Help_Btn_Command : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(HelpPopEvent.Event_Appear_Help_Pop_Event, evt.data);
        }
    }
}
