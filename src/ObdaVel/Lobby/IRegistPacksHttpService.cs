/*
 * HTTP service contract with a single request that fetches the registration packs.
 */
using ObdaVel.Public;

namespace Obdavel.Lobby
{
    public interface IRegistPacksHttpService : IHttpService
    {
        void RequeestGetRegistPacks();
    }
}
