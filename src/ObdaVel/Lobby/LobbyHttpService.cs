/*
 * Lobby HTTP service that implements both service interfaces; its only member is an event
 * dispatcher, filled in by the injection framework after construction.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
	public class LobbyHttpService : ILobbyHttpService, IHttpService
	{
		[Inject]
		public IEventDispatcher dispatcher { get; set; }

		public LobbyHttpService()
		{
		}
	}
}
