/*
 * An automatic-work command plus events for entering the lobby scene or the gaple scene.
 */
namespace ObdaVel.Main
{
	public enum CompatibleEvent
	{
		CMD_AUTO_WORK,
		EVENT_LOBBY_SCENE,
		EVENT_GAPLE_SCENE
	}
}
