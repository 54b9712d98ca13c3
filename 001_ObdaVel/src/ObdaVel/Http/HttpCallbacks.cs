using ObdaVel.Json;

namespace ObdaVel.Http
{
    /// <summary>
    /// errCode comes first; jData may be left unread when errCode reports a failure.
    /// </summary>
    public delegate void HttpCommonCallback(int errCode, JsonInterface jData);
}
