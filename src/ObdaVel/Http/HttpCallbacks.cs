/*
 * Declares three callback shapes: no arguments, three generic arguments, and an error code with a
 * JSON payload.
 */
using ObdaVel.Json;

namespace ObdaVel.Http
{
    public delegate void Callback();
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
    public delegate void HttpCommonCallback(int errCode, JsonInterface jData);
}
