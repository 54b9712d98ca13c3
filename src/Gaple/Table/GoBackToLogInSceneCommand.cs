/*
 * Returning to the login scene logs out from the table scene with false as the second argument,
 * then sets IsEnterLoginShowElseWhere on the shared scene status.
 */
using strange.extensions.command.impl;

using ObdaVel.OnlineState;
using ObdaVel.Public;


namespace Gaple.Table
{
    public class GoBackToLogInSceneCommand : EventCommand
    {
        [Inject]
        public ILogoutHelper m_logoutHelper { get; set; }
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }
        public override void Execute()
        {
            m_logoutHelper.Logout(SceneType.SCENE_TABLE, false);
            _gSceneStatus.IsEnterLoginShowElseWhere = true;
        }
    }
}
