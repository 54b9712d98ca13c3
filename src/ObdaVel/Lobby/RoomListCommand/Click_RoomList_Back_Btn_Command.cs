/*
 * Runs when the room list back button fires, and its Execute method does nothing, so dispatching
 * it has no effect.
 */
using strange.extensions.command.impl;

using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Http;
using ObdaVel.Utils;
using Gaple;

namespace ObdaVel.Lobby.RoomListCommand
{
    public class Click_RoomList_Back_Btn_Command : EventCommand {

        public override void Execute()
        {
        }
    }
}
