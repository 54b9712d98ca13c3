/*
 * Handles the settings-center switch-account click by calling Logout on the injected ILogoutHelper
 * with SCENE_LOBBY and true.
 */
using ObdaVel;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.OnlineState;

using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby.SettingCenterCommand
{
    public class Click_Switch_Account_Command: EventCommand
    {
        [Inject]
        public ILogoutHelper m_logoutHelper { get; set; }

        public override void Execute()
        {
            m_logoutHelper.Logout(SceneType.SCENE_LOBBY, true);
        }
    }
}
