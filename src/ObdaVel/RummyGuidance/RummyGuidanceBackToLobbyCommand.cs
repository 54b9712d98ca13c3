/*
 * These two commands leave the rummy guidance scene. One returns to the lobby. The other moves to
 * the table scene, marks the first table entry as done and requests auto-matching into a room.
 */
using strange.extensions.command.impl;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;

namespace ObdaVel.RummyGuidance
{
	public class RummyGuidanceBackToLobbyCommand : EventCommand
	{
        [Inject]
        public ISceneStatus _sceneStatus { get; set; }

        public override void Execute ()
		{
            // This guard makes the command do nothing when fired from any scene other than rummy
            // guidance.
            if (_sceneStatus.CurrentScene != SceneType.SCENE_RUMMY_GUIDANCE)
            {
                return;
            }

            LobbyControlHelper.RummyGuidanceSceneGotoLobbyScene(dispatcher, _sceneStatus);
        }
	}

    public class RummyGuidanceGoToRummyCommand : EventCommand
    {
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            // The same guard applies here, so the flag and the match request below happen only
            // from the guidance scene.
            if (_gSceneStatus.CurrentScene != SceneType.SCENE_RUMMY_GUIDANCE)
            {
                return;
            }

            LobbyControlHelper.RummyGuidanceSceneGotoTableScene(dispatcher, _gSceneStatus);

            // The flag is only set here and never cleared, so repeated runs leave it true.
            if (!_gSceneStatus.IsFirstEnterTableCompleted)
            {
                _gSceneStatus.IsFirstEnterTableCompleted = true;
            }
            dispatcher.Dispatch(MainEvent.CMD_DC_AUTO_MATCH_ROOM);
        }
    }
}
