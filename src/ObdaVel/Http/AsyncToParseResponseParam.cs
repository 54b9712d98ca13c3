/*
 * Holds a sequence id with an HttpSentUnit; it has no behaviour.
 */
using UnityEngine.Events;
namespace ObdaVel.Http
{
    public class AsyncToParseResponseParam
    {
        public long seqId;
        public HttpSentUnit item;

    }
}
