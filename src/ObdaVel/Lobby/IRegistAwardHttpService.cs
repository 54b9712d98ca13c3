/*
 * HTTP service contract with one request for award info and one to claim it.
 */
using ObdaVel.Public;

namespace Obdavel.Lobby
{
    public interface IRegistAwardHttpService : IHttpService
    {
        void RequestRegistAwardInfo();

        void RequeestGetRegistAward();
    }
}
