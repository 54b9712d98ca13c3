using System;

using BestHTTP;

namespace ObdaVel.Http
{
    public delegate void HttpResponseCallback(HttpResponseData resp);
    /// <summary>
    /// Returns a result code and hands the parsed object back through resultObj.
    /// </summary>
    public delegate int HttpExtAsyncParseCallback(string jsonStr, out object resultObj);

    public class HttpSendParam
    {
        public float TimeoutSeconds; // timeout in seconds(include connecting and receiving), 0 for no timeout
        public float CheckNetNotReachableSeconds; // when httpSender can not reach Network for some time,it will immediately response with a 'net not reachable error' if CheckNetNotReachableSeconds > 0
        public int ReconnectTimes; // before processing response error, try to reconnect the server for some times with the same request 
        public HttpExtAsyncParseCallback ExtParseFunc; // before respond to the callback,an extra parse process can be asynchrously executed

        /// <summary>
        /// Copies the values current in HttpSentUnitConst when constructed; later changes to those
        /// statics do not reach an existing param.
        /// </summary>
        public HttpSendParam()       // reset to use global configure value
        {
            TimeoutSeconds = HttpSentUnitConst.kTimeoutSeconds;
            CheckNetNotReachableSeconds = HttpSentUnitConst.kCheckNetNotReachableSeconds;
            ReconnectTimes = HttpSentUnitConst.kReconnectTimes;
            ExtParseFunc = null;
        }
    }

    /// <summary>
    /// Shared defaults. They are mutable statics, so changing one affects every unit and param
    /// created after it.
    /// </summary>
    internal static class HttpSentUnitConst
    {
        public static float kTimeoutSeconds = 6;
        public static int kReconnectTimes = 0;
        public static float kCheckNetNotReachableSeconds = 3;
    }

    public class HttpSentUnit
    {
        public long SeqId;
        public HTTPRequest SentRequest;
        public HttpResponseCallback RespCallback;

        /// <summary>
        /// The initializers are overwritten by the constructor and CreatUnit; they only matter if
        /// another construction path is added.
        /// </summary>
        public DateTime SentTime = DateTime.UtcNow; // UTC 
        public float TimeoutSeconds = HttpSentUnitConst.kTimeoutSeconds; // timeout in seconds(include connecting and receiving), 0 for no timeout
        public float CheckNetNotReachableSeconds = HttpSentUnitConst.kCheckNetNotReachableSeconds; // when httpSender can not reach Network for some time,it will immediately response with a 'net not reachable error' if CheckNetNotReachableSeconds > 0
        public int ReconnectTimes = HttpSentUnitConst.kReconnectTimes; // before processing response error, try to reconnect the server for some times with the same request

        public string TagName = ""; // request tag name
        /// <summary>
        /// Used as a key, so two units sharing a non-empty value are meant to be treated as the
        /// same request.
        /// </summary>
        public string UniqMutexKey = "";
        public HttpExtAsyncParseCallback ExtParseFunc = null;

        private HttpSentUnit(long seq, HTTPRequest request, HttpResponseCallback callback, DateTime time, string name, string uniqKey)
        {
            SeqId = seq;
            SentRequest = request;
            RespCallback = callback;
            SentTime = time;
            TagName = name;
            UniqMutexKey = uniqKey;
        }

        /// <summary>
        /// The only way to build a unit, because the constructor is private. Always resets the
        /// timeout, reachability and reconnect settings to the shared defaults and clears
        /// ExtParseFunc; set them afterwards.
        /// </summary>
        public static HttpSentUnit CreatUnit(long seq, HTTPRequest request, HttpResponseCallback callback, DateTime time, string name, string uniqKey)
        {
            HttpSentUnit unit = new HttpSentUnit(seq, request, callback, time, name, uniqKey);
            // A constructor call never yields null, so this branch always runs.
            if (unit != null)
            {
                unit.TimeoutSeconds = HttpSentUnitConst.kTimeoutSeconds;
                unit.CheckNetNotReachableSeconds = HttpSentUnitConst.kCheckNetNotReachableSeconds;
                unit.ReconnectTimes = HttpSentUnitConst.kReconnectTimes;
                unit.ExtParseFunc = null;
            }
            return unit;
        }
    }
}
