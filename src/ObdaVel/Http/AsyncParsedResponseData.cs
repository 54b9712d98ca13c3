/*
 * Pairs a sequence id with its HttpResponseData; it has no behaviour.
 */
namespace ObdaVel.Http
{
    /// <summary>
    /// http线程响应回调；
    /// </summary>
    public class AsyncParsedResponseData
    {
        public long seqId;

        public HttpResponseData resp;
    }
}
