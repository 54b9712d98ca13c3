namespace ObdaVel.Http
{
    /// <summary>
    /// The HTTP service the context injects into XLuaService. No C# caller uses a member of it
    /// through this interface.
    /// </summary>
    public interface IHttpNetworkService
    {
    }
}
