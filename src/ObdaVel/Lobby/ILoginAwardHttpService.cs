/*
 * Adds two login-award requests to the inherited HTTP members.
 */
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    public interface ILoginAwardHttpService : IHttpService
    {
        void RequestLoginAwardInfo();

        void RequestGetAwardData();
    }
}
