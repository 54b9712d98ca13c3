using ObdaVel.Public;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// The result is reported through the inherited dispatcher.
    /// </summary>
    public interface ISignAwardHttpService : IHttpService
    {
        void RequestGetSignAward();
    }
}
