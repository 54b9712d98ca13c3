/*
 * Command with an empty Execute: running it through the command system does nothing and changes no
 * state.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Login;
using Obdavel.Lobby;


namespace Obdavel.Lobby.SignAwardCommand
{
    public class CMD_SHOW_SIGN_IN_REWARD_ANIMATION_COMMAND : EventCommand
    {
        public override void Execute()
        {
        }
    }
}
