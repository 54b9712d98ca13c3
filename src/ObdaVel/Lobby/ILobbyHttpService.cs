/*
 * Adds no members of its own; all come from IHttpService.
 */
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    public interface ILobbyHttpService : IHttpService
    {
    }
}
