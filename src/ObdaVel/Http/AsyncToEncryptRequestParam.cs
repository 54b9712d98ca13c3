/*
 * Bundles one outgoing HTTP request's URL, encrypted JSON, key, module, page, send unit and
 * callback.
 */
namespace ObdaVel.Http
{
    public class AsyncToEncryptRequestParam
    {
        /// <summary>
        /// 包加密后的数据
        /// </summary>
        public string jsonStr = "";
        
        public string tag;
        public string fullUrl;

        /// <summary>
        /// 用于回调服务器http响应结果
        /// </summary>
        public HttpResponseCallback callback;

        public string uniqKey;

        public string encKey;
        public HttpSendParam httpSentUnit;
        public string module;
        public string page;
        /// <summary>
        /// Defaults to true unless a caller clears it.
        /// </summary>
        public bool bWaitResponse = true;

        public string php_domain = "";

    }
}
