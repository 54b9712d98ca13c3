/*
 * Handles the room-list back button by dispatching the return-to-lobby event, with no payload.
 */
using ObdaVel.Main;

namespace ObdaVel.Lobby
{
    public class Click_RoomList_Back_Btn_Command : strange.extensions.command.impl.EventCommand
    {
        public override void Execute()
        {
            this.dispatcher.Dispatch(LobbyEvent.EVENT_RETURN_LOBBY);
        }
    }
}
