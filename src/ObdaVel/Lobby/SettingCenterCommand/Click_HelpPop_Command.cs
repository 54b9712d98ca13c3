/*
 * Forwards a help-popup click by re-dispatching its event payload unchanged as
 * Event_Appear_Help_Pop_Event, and leaves interpreting the payload to the popup's listeners.
 */
using UnityEngine;

using ObdaVel;
using ObdaVel.Main;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby.SettingCenterCommand
{
    public class Click_HelpPop_Command: EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(HelpPopEvent.Event_Appear_Help_Pop_Event, evt.data);

        }
    }
}
