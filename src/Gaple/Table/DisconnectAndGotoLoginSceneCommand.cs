/*
 * Sends the player back to login after the table connection drops. It sets a shared flag recording
 * this cause, clears the service message handlers, resets and pauses the table state, closes the
 * session, and then logs out from the table scene.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using ObdaVel.Public;
using ObdaVel.OnlineState;
using ObdaVel.Network;

namespace Gaple.Table
{
    public class DisconnectAndGotoLoginSceneCommand : EventCommand
    {
        [Inject]
        public ILogoutHelper m_logoutHelper { get; set; }

        [Inject]
        public IServiceMsgHandler m_servEvtListener { get; set; }

        [Inject]
        public ITableState tableState{ get; set;}

        [Inject]
        public ITableService service{ get; set;}

        public override void Execute()
        {
            NetworkStateModel.IsGotoLoginSceneByTableDisconnect = true;
            m_servEvtListener.Clear();
            tableState.Reset();
            // In TableState, Reset clears the queue's paused flag, so Pause has to come after it
            // for the queue to stay halted.
            tableState.Pause();
            service.CloseSession();
            m_logoutHelper.Logout(ObdaVel.Public.SceneType.SCENE_TABLE,false);
        }
    }

}
