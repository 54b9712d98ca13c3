/*
 * Leaving the table for the lobby first dispatches the events that save the login-award time and
 * the bankruptcy-discount countdown. It then hands the scene switch to TableControlHelper with the
 * shared scene status.
 */
using strange.extensions.command.impl;

using ObdaVel.OnlineState;
using ObdaVel.Main;
using ObdaVel.Table;
using ObdaVel.Public;
using ObdaVel.Lobby;
using ObdaVel.Personal;
namespace Gaple.Table
{
    public class GoBackToLobbyCommand : EventCommand
    {
        [Inject]
        public ObdaVel.Public.ISceneStatus _gSceneStatus { get; set; }
        public override void Execute()
        {
            dispatcher.Dispatch(LoginAwardEvent.EVENT_LOGIN_AWARD_SAVE_TIME);
            dispatcher.Dispatch(MainEvent.EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN);

            TableControlHelper.TableSceneGotoLobbyScene(dispatcher, _gSceneStatus);

        }
    }
}
