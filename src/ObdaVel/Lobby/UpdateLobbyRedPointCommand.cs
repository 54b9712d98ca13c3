/*
 * Passes the triggering event's data on, unchanged, as the lobby show-red-point event.
 */
using ObdaVel.Main;

namespace ObdaVel.Lobby
{
    public class UpdateLobbyRedPointCommand : strange.extensions.command.impl.EventCommand
    {
        public override void Execute()
        {
            this.dispatcher.Dispatch(LobbyEvent.EVENT_SHOW_RED_POINT, this.evt.data);
        }
    }
}
