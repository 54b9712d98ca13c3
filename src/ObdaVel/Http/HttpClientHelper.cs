/*
 * Builds, sends and tracks HTTP POST requests for a Unity client through BestHTTP, then turns each
 * reply into an HttpResponseData handed to the caller's callback. URL building and reply parsing,
 * which may include AES work, run on pool threads through delegate BeginInvoke. Their results
 * return through two locked static queues that a coroutine on the hidden singleton drains once per
 * fixed-update step. Each sent request gets a sequence id, stored both in the request's Tag and in
 * an in-flight dictionary. That entry is removed only when a result is delivered, and it decides
 * whether a later reply, timeout, delayed reply or resend still counts. SetConfig and SetUserInfo
 * must run before any request, because URL and body building read both static objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LitJson;
using BestHTTP;

using Newtonsoft.Json.Linq;

using Gaple;
using ObdaVel.Utils;
using ObdaVel.Utils.Security;
using ObdaVel.Basement.Security;
using ObdaVel.Basement;
using ObdaVel.Json;

using UnityEngine;

namespace ObdaVel.Http
{
    /// <summary>
    /// Instance fields hold the per-request tracking state. The static queues are the only members
    /// written from the pool-thread callbacks, and each is guarded by its own lock.
    /// </summary>
    public class HttpClientHelper : MonoBehaviour
    {
        #region HttpClientHelper单例
        /// <summary>
        /// Has the same shape as makeUrlS so that makeUrlS can run through BeginInvoke;
        /// onMakeUrlSCallBack gets the URL back with EndInvoke.
        /// </summary>
        public delegate string MakeUrlDelegate(string module, string page, string jsonStr = "", string php_domain = "", bool isEncrypt = true);
        /// <summary>
        /// Has the same shape as ParseResponse for the same asynchronous hand-off;
        /// onParseResponseCallBack collects the parsed result.
        /// </summary>
        public delegate HttpResponseData ParseResponseDelegate(string tag, HTTPRequest request, HTTPResponse response, string decryptKey);
        static HttpClientHelper _instance = null;
        #endregion
        private bool _isInited = false;

        private static UserInfo m_UserInfo;
        private static HttpConfig m_HttpConfig;
        /// <summary>
        /// In-flight requests keyed by sequence id. A reply, timeout or delayed reply is
        /// deliverable only while its id is still here. _notifyResponse removes the id, so any
        /// second notification for the same id is discarded.
        /// </summary>
        private Dictionary<long, HttpSentUnit> m_sentCmdDictionary = new Dictionary<long, HttpSentUnit>();
        /// <summary>
        /// Next id handed out by _sendRequest. It starts at 1 so tracked ids stay positive, because
        /// _notifyResponse treats ids of zero or below as untracked and delivers them
        /// unconditionally.
        /// </summary>
        private long m_nextRequestSequenceId = 1;
        /// <summary>
        /// Maps a mutex key (module, "_", page, json) to the UTC time a waiting request was sent.
        /// _notifyResponse delivers a tracked reply only if its key is still present.
        /// _checkResponseTimeout drops entries older than 120 seconds.
        /// </summary>
        private Dictionary<string, DateTime> m_urlUniqMutexDictionary = new Dictionary<string, DateTime>();
        /// <summary>
        /// Failed or empty replies that _tryAddToDelayRespList holds back until the request's
        /// CheckNetNotReachableSeconds window has passed since sending.
        /// </summary>
        private List<HttpDelayResponse> m_delayReponseList = new List<HttpDelayResponse>();
        /// <summary>
        /// Sequence ids waiting for _handleRequestResent to send their stored request again.
        /// </summary>
        private HashSet<long> m_resentSeqIdList = new HashSet<long>();

        /// <summary>
        /// Filled by onMakeUrlSCallBack on a pool thread with finished URLs. Guarded by
        /// m_requestLock and drained by the coroutine.
        /// </summary>
        private static Queue<KeyValuePair<string, AsyncToEncryptRequestParam>> m_requestQueue = new Queue<KeyValuePair<string, AsyncToEncryptRequestParam>>();
        private static readonly object m_requestLock = new object();
        /// <summary>
        /// Swap buffer. The locked queue is emptied into it, so the sends in
        /// _checkAsyncEncryptedRequestQueue run without holding m_requestLock.
        /// </summary>
        private static Queue<KeyValuePair<string, AsyncToEncryptRequestParam>> _requestTmpQueue = new Queue<KeyValuePair<string, AsyncToEncryptRequestParam>>();

        /// <summary>
        /// Parsed replies pushed by onParseResponseCallBack from a pool thread, guarded by
        /// m_pareResponseLock.
        /// </summary>
        private static Queue<KeyValuePair<long, AsyncParsedResponseData>> m_ParseResponseQueue = new Queue<KeyValuePair<long, AsyncParsedResponseData>>();
        private static readonly object m_pareResponseLock = new object();
        public static void EnqueueAsyncParsedResponse(long _seqId, AsyncParsedResponseData prParm)
        {
            // Serializes this pool-thread enqueue with the coroutine's dequeue in
            // _checkAsyncParsedResponseQueue.
            lock (m_pareResponseLock)
            {
                m_ParseResponseQueue.Enqueue(new KeyValuePair<long, AsyncParsedResponseData>(_seqId, prParm));
            }
        }
        
        public static void EnqueueAsyncEncryptedRequest(string fullUrl, AsyncToEncryptRequestParam rParm)
        {
            lock (m_requestLock)
            {
                m_requestQueue.Enqueue(new KeyValuePair<string, AsyncToEncryptRequestParam>(fullUrl, rParm));
            }
        }

        /// <summary>
        /// Handles at most one parsed reply per tick because of the break. For example, three
        /// replies queued together are delivered over three successive fixed-update steps.
        /// </summary>
        void _checkAsyncParsedResponseQueue()
        {
            lock (m_pareResponseLock)
            {
                while (m_ParseResponseQueue.Count > 0)
                {
                    KeyValuePair<long, AsyncParsedResponseData> pkv = m_ParseResponseQueue.Dequeue();
                    // _notifyParsedResponse, and the caller's callback inside it, run while the
                    // lock is held. Pool threads trying to enqueue a reply wait until the callback
                    // returns.
                    _notifyParsedResponse(pkv.Value);
                    break;
                }
            }
        }

        /// <summary>
        /// Moves every finished URL out under the lock. Then, outside the lock, it creates and
        /// sends each request through the fullUrl overload of RequestS, so HTTPRequest construction
        /// and Send happen on the coroutine's thread.
        /// </summary>
        void _checkAsyncEncryptedRequestQueue()
        {
            _requestTmpQueue.Clear();

            lock (m_requestLock)
            {
                while (m_requestQueue.Count > 0)
                {
                    KeyValuePair<string, AsyncToEncryptRequestParam> tmpUrlKv = m_requestQueue.Dequeue();
                    _requestTmpQueue.Enqueue(tmpUrlKv);
                }
            }
            
            while (_requestTmpQueue.Count>0)
            {
                KeyValuePair<string, AsyncToEncryptRequestParam> aKV = _requestTmpQueue.Dequeue();
                AsyncToEncryptRequestParam reqParm = aKV.Value;
                string tag = reqParm.tag;
                string fullUrl = reqParm.fullUrl;
                string module = reqParm.module;
                string page = reqParm.page;
                HttpResponseCallback callback = reqParm.callback;
                string jsonStr = reqParm.jsonStr;
                bool bWaitResponse = reqParm.bWaitResponse;
                string php_domain = reqParm.php_domain;
                string uniqKey = reqParm.uniqKey;
                string encKey = reqParm.encKey;
                HttpSendParam sentUnit = reqParm.httpSentUnit;
                // module, page, jsonStr and php_domain are already part of fullUrl, because
                // makeUrlS folded them into the query string. The send needs only the URL, the
                // keys, the callback and the send parameters.
                HttpClientHelper.RequestS(tag, fullUrl, uniqKey, encKey, callback, bWaitResponse, sentUnit);
            }
        }

        /// <summary>
        /// 获得HttpClientHelper单例
        /// </summary>
        /// <returns></returns>
        public static HttpClientHelper GetInstance()
        {
            // Creates a hidden GameObject that survives scene loads, attaches this component and
            // starts the queue coroutine through Init. If that throws, the exception is logged and
            // the method may return null.
            if (null==_instance)
            {
                try
                {
                    GameObject go = new GameObject("HttpClientHelper-Instance");
                    go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                    GameObject.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<HttpClientHelper>();

                    if (_instance != null)
                    {
                        _instance.Init();
                    }
                }
                catch (Exception ex)
                {
                    TFDebugLog.Exception(ex);
                }
            }
            return _instance;
        }

        /// <summary>
        /// Computed on every read by TFEncrypt.makePayEncryptKey; makePayUrl reads it up to twice
        /// for one URL.
        /// </summary>
        public static string PaymentEncryptKey { get { return TFEncrypt.makePayEncryptKey(); } }

        /// <summary>
        /// HTTP客户端公用 - 用户信息
        /// </summary>
        public class UserInfo
        {
            public int user_type = 0;
            public uint userId = 0;
            public string token;
        };

        /// <summary>
        /// HTTP客户端公用 - 配置信息
        /// </summary>
        public class HttpConfig
        {
            public int ApiVInt;
            public string Imei;
            public int LanVInt;
            public int ChannelInt;
            /// <summary>
            /// 版本
            /// </summary>
            public int VersionInt;
            public string CurrentDomain;
            public string PhpApiDir;
            public string PhpApiEntry;
            public string PhpPayApiDir;
            public string PhpPayApiEntry;
            /// <summary>
            /// CommRes selects RequestS over RequesUnEncryptS in Request and decides whether
            /// RequestS makes a reply key. PayRes decides whether PaymentRequest decrypts its
            /// reply.
            /// </summary>
            public bool UseDecryptForCommRes = true;
            public bool UseDecryptForPayRes = true;
            public bool UseDecryptForReq = true;
        }

        public void Init()
        {
            // A second call returns here, so only one _checkQueues coroutine ever runs per
            // instance.
            if (_isInited)
            {
                return;
            }

            StartCoroutine(_checkQueues());
            _isInited = true;
        }

        /// <summary>
        /// Loops forever at FixedUpdate pace, in this order each tick: timeouts, delayed replies,
        /// resends, queued sends, and finally one parsed reply. A timeout fired first removes its
        /// id. A delayed or parsed reply for that id later in the same tick then finds nothing to
        /// deliver to.
        /// </summary>
        IEnumerator _checkQueues()
        {
            while (true)
            {
                yield return Yielders.FixedUpdate;
                _checkResponseTimeout();
                _handleDelayResponse();
                _handleRequestResent();
                _checkAsyncEncryptedRequestQueue();
                _checkAsyncParsedResponseQueue();
            }
        }

        /// <summary>
        /// 根据配置生成加密或不加密的请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        /// <param name="sentParam"></param>
        public static void Request(string tag, string module, string page, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "", HttpSendParam sentParam = null)
        {
            // m_HttpConfig must have been set through SetConfig, or this throws
            // NullReferenceException. Both branches return before anything is sent: the URL is
            // built in the background and the request goes out on a later tick.
            if (m_HttpConfig.UseDecryptForCommRes)
            {
                RequestS(tag, module, page, callback, jsonStr, bWaitResponse, php_domain, sentParam);
            }
            else
            {
                RequesUnEncryptS(tag, module, page, callback, jsonStr, bWaitResponse, php_domain, sentParam);
            }
        }

        /// <summary>
        /// 生成不加密的请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        /// <param name="sentParam"></param>
        public static void RequestUnEncrypt(string tag, string module, string page, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "", HttpSendParam sentParam = null)
        {
            RequesUnEncryptS(tag, module, page, callback, jsonStr, bWaitResponse, php_domain, sentParam);
        }

        /// <summary>
        /// 通用请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="fullUrl"></param>
        /// <param name="uniqKey"></param>
        /// <param name="encKey"></param>
        /// <param name="callback"></param>
        /// <param name="bWaitResponse"></param>
        /// <returns></returns>
        public static HttpSentUnit RequestS(string tag, string fullUrl, string uniqKey, string encKey, HttpResponseCallback callback, bool bWaitResponse = true, HttpSendParam sentParam = null)
        {
            try
            {
                // The BestHTTP callback forwards to _onResponse with the encKey captured here. An
                // empty key makes ParseResponse read the reply as plain JSON.
                HTTPRequest req = new HTTPRequest(new System.Uri(fullUrl), HTTPMethods.Post, (request, response) =>
                {
                    if (request == null)
                    {
                        TFDebugLog.Error("HttpClientHelper response failed : null request .", " tag: ", tag);
                        return;
                    }

                    _onResponse(request, response, encKey);
                });
                // _sendRequest assigns the sequence id, records tracking state and sends the
                // request. Its unit is returned, or null if tracking was not set up.
                return _sendRequest(req, callback, tag, uniqKey, bWaitResponse, sentParam);
            }
            catch (Exception ex)
            {
                // A malformed URL, such as the "invalidUrl" that makeUrlS returns after its own
                // failure, makes new Uri throw here. The caller then gets a POST_EXCEPTION reply
                // whose body is the message, delivered at once because its id is -1.
                string msg = ex.Message != null ? ex.Message : "[empty exception msg]";
                TFDebugLog.Error("HTTP Request failed. ", "tag: ", tag, " Exception type: ", ex.GetType().ToString(), " ex msg: ", msg);
                TFDebugLog.Exception(ex);
                try { _notifySystemExceptionResponse(tag, callback, msg); }
                catch (Exception notifyEx) { TFDebugLog.Exception(notifyEx); }
            }
            return null;
        }


        /// <summary>
        /// 一定加密的请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        /// <param name="sentParam"></param>
        public static void RequestS(string tag, string module, string page, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "", HttpSendParam sentParam = null)
        {
            TFDebugLog.Info("HttpSentUnit RequestS");
            // Identical module, page and JSON produce the same key, so identical calls share one
            // mutex entry in _sendRequest.
            string uniqKey = StringBuilderHelper.GetPathString(module, "_", page, jsonStr);
            string encKey = "";
            if (m_HttpConfig.UseDecryptForCommRes)
            {
                // This key is only used to decrypt the reply. The request body is encrypted
                // separately inside makeUrlS, because isEncrypt is passed as true below.
                encKey = TFEncrypt.makeEncryptKey();
            }

            AsyncToEncryptRequestParam reqParm = new AsyncToEncryptRequestParam();
            reqParm.tag = tag;
            reqParm.module = module;
            reqParm.page = page;
            reqParm.callback = callback;
            reqParm.jsonStr = jsonStr;
            reqParm.uniqKey = uniqKey;
            reqParm.encKey = encKey;
            reqParm.httpSentUnit = sentParam;
            MakeUrlDelegate mudDelegate = new MakeUrlDelegate(makeUrlS);
            // makeUrlS builds and encrypts the body on a pool thread. onMakeUrlSCallBack then
            // queues the finished URL for the coroutine, which sends it on its next tick.
            mudDelegate.BeginInvoke(module, page, jsonStr, php_domain, true, onMakeUrlSCallBack, reqParm);
        }

        private static void onMakeUrlSCallBack(IAsyncResult result)
        {
            // The delegate is recovered from the remoting AsyncResult so EndInvoke can collect
            // makeUrlS's return value. If makeUrlS failed, that value is its "invalidUrl" marker.
            MakeUrlDelegate psDelegate = (MakeUrlDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            string fullUrl = psDelegate.EndInvoke(result);
            AsyncToEncryptRequestParam parm = result.AsyncState as AsyncToEncryptRequestParam;
            parm.fullUrl = fullUrl;
            // Runs on a pool thread, which is why the hand-off goes through the locked queue
            // rather than sending directly.
            HttpClientHelper.EnqueueAsyncEncryptedRequest(parm.uniqKey, parm);
        }


        /// <summary>
        /// 充值请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        /// <returns></returns>
        public static HttpSentUnit PaymentRequest(string tag, string module, string page, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "")
        {
            // The payment URL is built synchronously on the caller's thread and the request is
            // sent immediately, bypassing the queue. No HttpSendParam is passed, so the unit keeps
            // whatever timeouts and retry count CreatUnit gives it.
            string fullUrl = makePayUrl(module, page, jsonStr, php_domain);
            string uniqKey = StringBuilderHelper.GetPathString(module, "_", page, jsonStr);
            string encKey = "";
            if (m_HttpConfig.UseDecryptForPayRes)
            {
                // This only sets the reply key. Encryption of the request body in makePayUrl
                // depends just on whether PaymentEncryptKey is non-empty, not on
                // UseDecryptForPayRes.
                encKey = PaymentEncryptKey;
            }
            return HttpClientHelper.RequestS(tag, fullUrl, uniqKey, encKey, callback, bWaitResponse);
        }

        /// <summary>
        /// 上传图片请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="fileByte"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        /// <returns></returns>
        public static HttpSentUnit UploadRequest(string tag, string module, string page, byte[] fileByte, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "")
        {
            // The upload URL carries no request parameter. RequestUploadS puts the request JSON in
            // a header and the file bytes in the body, and encKey is always empty from this path.
            string fullUrl = makeUploadUrl(module, page, jsonStr, php_domain);
            string uniqKey = StringBuilderHelper.GetPathString(module, "_", page, jsonStr);
            string encKey = "";
            return HttpClientHelper.RequestUploadS(tag, fullUrl, uniqKey, encKey, fileByte, callback, jsonStr, bWaitResponse);
        }

        /// <summary>
        /// 上传图片请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="fullUrl"></param>
        /// <param name="encKey"></param>
        /// <param name="fileByte"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <returns></returns>
        public static HttpSentUnit RequestUploadS(string tag, string fullUrl, string uniqKey, string encKey, byte[] fileByte, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true)
        {
            try
            {
                HTTPRequest req = new HTTPRequest(new System.Uri(fullUrl), HTTPMethods.Post, (request, response) =>
                {
                    if (request == null)
                    {
                        TFDebugLog.Error("HttpClientHelper response failed : null request .", " tag: ", tag);
                        return;
                    }

                    // Replies tagged "userLogin" are always parsed without decryption; every other
                    // tag uses the encKey given.
                    _onResponse(request, response, (tag == "userLogin") ? "" : encKey);
                });
                // The same JSON envelope that makeUrlS would put in the query string travels here
                // as the "request" header, unencrypted. This leaves the body free for the raw file
                // bytes.
                req.AddHeader("request", _makeUploadContent(jsonStr));
                req.RawData = fileByte;
                return _sendRequest(req, callback, tag, uniqKey, bWaitResponse, null);
            }
            catch (Exception ex)
            {
                string msg = ex.Message != null ? ex.Message : "[empty exception msg]";
                TFDebugLog.Error("HTTP Request failed. ", "tag: ", tag, " Exception type: ", ex.GetType().ToString(), " ex msg: ", msg);
                TFDebugLog.Exception(ex);
                try { _notifySystemExceptionResponse(tag, callback, msg); }
                catch (Exception notifyEx) { TFDebugLog.Exception(notifyEx); }
            }
            return null;
        }

        /// <summary>
        /// 不用加密的数据获取
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="callback"></param>
        /// <param name="jsonStr"></param>
        /// <param name="bWaitResponse"></param>
        /// <param name="php_domain"></param>
        public static void RequesUnEncryptS(string tag, string module, string page, HttpResponseCallback callback, string jsonStr = "", bool bWaitResponse = true, string php_domain = "", HttpSendParam sentParam = null)
        {
            TFDebugLog.Info("HttpSentUnit RequestS");
            string uniqKey = StringBuilderHelper.GetPathString(module, "_", page, jsonStr);

            // Mirrors the encrypting RequestS, except that encKey is empty and isEncrypt is false.
            // As a result, neither the request body nor the reply is encrypted.
            AsyncToEncryptRequestParam reqParm = new AsyncToEncryptRequestParam();
            reqParm.tag = tag;
            reqParm.module = module;
            reqParm.page = page;
            reqParm.callback = callback;
            reqParm.jsonStr = jsonStr;
            reqParm.uniqKey = uniqKey;
            reqParm.encKey = "";
            reqParm.httpSentUnit = sentParam;
            MakeUrlDelegate mudDelegate = new MakeUrlDelegate(makeUrlS);
            mudDelegate.BeginInvoke(module, page, jsonStr, php_domain, false, onMakeUrlSCallBack, reqParm);
        }


        #region 网络状态&超时检查
        private static bool _checkNetworkNotReachable(string tag, HttpResponseCallback callback)
        {
            // Reports with id -1, so _notifyResponse delivers to the callback without touching any
            // tracking table.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                _notifyNetworkDisconnectResponse(tag, -1, callback);
                return true;
            }
            return false;
        }

        private Callback CreateTimeOutCallback(Callback<string, long, HttpResponseCallback> func, string tag, long seq, HttpResponseCallback resCallback)
        {
            // Captures the arguments so the notification can run after the foreach ends. Calling
            // it inside the loop would remove from m_sentCmdDictionary during enumeration, and the
            // enumerator would throw on its next step.
            return () => func(tag, seq, resCallback);
        }

        private void _checkResponseTimeout()
        {
            if (null == m_sentCmdDictionary || 0 == m_sentCmdDictionary.Count)
            {
                return;
            }

            // Times are whole seconds, as the 120-second mutex rule below shows, so the elapsed
            // values compared here are integer seconds.
            long currTime_t = FormatTime.CurrentDateTimeToTime_T();
            Callback curTimeOutCallback = null;
            foreach (var item in m_sentCmdDictionary)
            {
                HttpSentUnit sentInfo = item.Value;
                if (sentInfo == null)
                {
                    continue;
                }

                DateTime sentTime = sentInfo.SentTime;
                long sentTime_t = FormatTime.DateTimeToTimeT(sentTime);
                float timeoutSeconds = sentInfo.TimeoutSeconds;
                float checkNetReachableSeconds = sentInfo.CheckNetNotReachableSeconds;

                // Example: a request sent at 100 with CheckNetNotReachableSeconds 5 and
                // TimeoutSeconds 15. At 106 with no network, a disconnect is reported. With
                // network, nothing happens until 115, when NETWORK_TIMEOUT is reported. Only one
                // request is failed per tick because of the break.
                long escapeTime = currTime_t - sentTime_t;
                if (escapeTime >= checkNetReachableSeconds)
                {
                    bool isNetReachable = Application.internetReachability != NetworkReachability.NotReachable;
                    if (!isNetReachable)
                    {
                        long netNotReachableCallbackKey = item.Key;
                        curTimeOutCallback = CreateTimeOutCallback(_notifyNetworkDisconnectResponse, sentInfo.TagName, netNotReachableCallbackKey, sentInfo.RespCallback);
                        break;
                    }
                }

                // The cast truncates, so a TimeoutSeconds of 7.9 fires once 7 whole seconds have
                // passed.
                if (escapeTime >= (long)timeoutSeconds)
                {
                    long timeoutCallbackKey = item.Key;
                    curTimeOutCallback = CreateTimeOutCallback(_notifyTimeoutResponse, sentInfo.TagName, timeoutCallbackKey, sentInfo.RespCallback);
                    break;
                }
            }
            if (null != curTimeOutCallback)
            {
                // The notification removes the id from m_sentCmdDictionary and the mutex table, so
                // a reply arriving later for this request is discarded.
                curTimeOutCallback();
            }

            //要检查互斥队列中的超时时间, 双保险
            if (null != m_urlUniqMutexDictionary)
            {
                // Removes at most one stale key per tick, and breaking right after Remove keeps
                // the enumeration from continuing over a changed dictionary. A waiting request
                // whose key is dropped here has its later reply discarded by _notifyResponse.
                foreach (var item in m_urlUniqMutexDictionary)
                {
                    DateTime sentTime = item.Value;
                    long sentTime_t = FormatTime.DateTimeToTimeT(sentTime);
                    long escapeTime = currTime_t - sentTime_t;
                    //如果等待请求结果120秒，则认为请求超时
                    if (escapeTime >= 120)
                    {
                        m_urlUniqMutexDictionary.Remove(item.Key);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Resends at most one request per tick. The same HTTPRequest object is sent again with its
        /// Tag still holding the id, so the new reply routes back to the same HttpSentUnit.
        /// </summary>
        private void _handleRequestResent()
        {
            if (null == m_resentSeqIdList)
            {
                return;
            }

            foreach (var idItem in m_resentSeqIdList)
            {
                long seqId = idItem;
                HttpSentUnit sentUnit = null;
                // An id whose request has already been delivered or timed out is dropped without
                // resending.
                if (!GetInstance().m_sentCmdDictionary.TryGetValue(seqId, out sentUnit) || null == sentUnit)
                {
                    m_resentSeqIdList.Remove(seqId);
                    break;
                }

                _sendRequestImmediately(sentUnit.SentRequest);

                // One try a failure: the id leaves the set, and _tryAddToResentList puts it back when this try
                // fails too while tries are left.
                sentUnit.ReconnectTimes--;
                m_resentSeqIdList.Remove(seqId);
                break;
            }
        }

        /// <summary>
        /// Delivers at most one held-back reply per tick, once its window has passed. Removing it
        /// and breaking straight away keeps the list's enumeration from continuing after the
        /// change.
        /// </summary>
        private void _handleDelayResponse()
        {
            if (null == m_delayReponseList || 0 == m_delayReponseList.Count)
            {
                return;
            }

            long currTime_t = FormatTime.CurrentDateTimeToTime_T();
            foreach (HttpDelayResponse item in m_delayReponseList)
            {
                if (null == item || null == item.SentInfo || null == item.ResponseData)
                { 
                    continue;
                }

                long sentTime_t = FormatTime.DateTimeToTimeT(item.SentInfo.SentTime);
                long escapeTime = currTime_t - sentTime_t;
                // Uses the same window as _tryAddToDelayRespList. Example: sent at 100 with a
                // window of 5, a null reply at 102 is held and delivered on the first tick at or
                // after 105. The timeout check runs earlier in that tick, though, and a disconnect
                // it fires there would make this delivery a discard.
                float maxDelaySeconds = item.SentInfo.CheckNetNotReachableSeconds;
                if (escapeTime >= (long)maxDelaySeconds)
                {
                    _notifyResponse(item.SentInfo.SeqId, item.SentInfo.RespCallback, item.ResponseData);
                    m_delayReponseList.Remove(item);
                    break;
                }
            }
        }


        #endregion
        
        #region HTTP请求解析回调
        /// <summary>
        /// 打印Http-Net请求回复信息的调试信息
        /// </summary>
        /// <param name="oMsg"></param>
        public static void NetDebugInfo(object oMsg)
        {
            // Logging only happens at log level 3 or above. If LitJson cannot serialize the
            // object, the exception is logged and the line still prints the type with an empty
            // message.
            if (ReleaseConfig.G_LogLevel >= 3)
            {
                String msgString = "";
                try
                {
                    if (oMsg != null)
                    {
                        msgString = LitJson.JsonMapper.ToJson(oMsg);
                    }
                }
                catch (Exception aException)
                {
                    TFDebugLog.Exception(aException);
                }
                TFDebugLog.Info(StringBuilderHelper.GetString(256, "[HttpNet] ", oMsg.GetType().ToString(), " ", msgString));
            }
        }

        public static bool IsNetworkError(HttpResponseData resp)
        {
            // Covers timeout, send, HTTP status and parse failures. NULL_RESPONSE and
            // NETWORK_DISCONNECTED are not in this list; IsNetworkDisconnected tests those.
            return null==resp || _IsNetworkTimeout(resp) || IsSendFailed(resp) || IsStatusError(resp) || IsParseFailed(resp);
        }

        public static bool IsNetworkDisconnected(HttpRespCode code)
        { 
            // Treats a null BestHTTP response the same as a lost connection.
            return HttpRespCode.NETWORK_DISCONNECTED == code || HttpRespCode.NULL_RESPONSE == code;
        }

        public static bool IsNetworkDisconnected(HttpResponseData resp)
        {
            return null == resp || HttpRespCode.NETWORK_DISCONNECTED == resp.flag || HttpRespCode.NULL_RESPONSE == resp.flag;
        }

        static bool _IsNetworkTimeout(HttpResponseData resp)
        {
            return null != resp && HttpRespCode.NETWORK_TIMEOUT == resp.flag;
        }

        public static bool IsSendFailed(HttpResponseData resp)
        {
            return null != resp && (HttpRespCode.REQUST_WRAPPER_EXCEPTION == resp.flag || HttpRespCode.POST_EXCEPTION == resp.flag);
        }

        public static bool IsStatusError(HttpResponseData resp)
        {
            return null != resp && HttpRespCode.HTTP_STATUS_ERROR == resp.flag;
        }

        public static bool IsParseFailed(HttpResponseData resp)
        {
            return null != resp && (HttpRespCode.NULL_CONTENT_STRING == resp.flag || HttpRespCode.URL_DECODE_FAILED == resp.flag
                || HttpRespCode.DECRYPT_FAILED == resp.flag || HttpRespCode.PARSE_JSON_FAILED == resp.flag);
        }

        /// <summary>
        /// Classifies the reply in stages and returns early with a flag at each failed check. After
        /// decoding and decryption, the server's own JSON "flag" and "success" fields fill the
        /// result. Runs on a pool thread via BeginInvoke.
        /// </summary>
        public static HttpResponseData ParseResponse(string tag, HTTPRequest request, HTTPResponse response, string decryptKey)
        {
            HttpResponseData returnData = new HttpResponseData();
            returnData.tag = tag;
            
            try
            {
                if (null == response)
                {
                    if (null != request && null != request.Exception)
                    {
                        string msg = request.Exception.Message != null ? request.Exception.Message : "empty exception Message";
                        string stack = request.Exception.StackTrace != null ? request.Exception.StackTrace : "empty exception stack";
                        TFDebugLog.Error(string.Format("Exception, request: {0}: {1}", msg, stack));
                    }
                    // BestHTTP gives no response on connection errors and similar failures. The
                    // request's exception, if any, is only logged here; the caller sees just
                    // NULL_RESPONSE.
                    returnData.flag = HttpRespCode.NULL_RESPONSE;
                    return returnData;
                }

                returnData.statusCode = response.StatusCode;
                if (!response.IsSuccess)
                {
                    TFDebugLog.Error("response failed. tag: ", tag, " code: ", response.StatusCode.ToString());
                    returnData.flag = HttpRespCode.HTTP_STATUS_ERROR;
                    return returnData;
                }

                string recvData = response.DataAsText;
                if (string.IsNullOrEmpty(recvData))
                {
                    TFDebugLog.Error("response failed. tag: " + tag + " get json string failed. ");
                    returnData.flag = HttpRespCode.NULL_CONTENT_STRING;
                    return returnData;
                }

                TFDebugLog.Info("recv http response, tag: ", tag);
                TFDebugLog.Info(4096, "recv data: ", recvData);

                string content = "";
                if (!string.IsNullOrEmpty(decryptKey))
                {
                    // Each risky step sets its failure flag before running. If it throws, the
                    // catch returns that flag naming the failed stage. Example: AES throws, and
                    // the caller receives DECRYPT_FAILED.
                    returnData.flag = HttpRespCode.URL_DECODE_FAILED;
                    string aesData = UrlString.UrlDecode(recvData);
                    TFDebugLog.Info(4096, " after url decode: ", aesData);

                    returnData.flag = HttpRespCode.DECRYPT_FAILED;
                    content = AES128.Aes128EcbDecrypt(aesData, decryptKey);
                }
                else
                { 
                    content = recvData;
                }
                TFDebugLog.Info(4096, "original data: ", content);

                returnData.flag = HttpRespCode.PARSE_JSON_FAILED;
                // Bad text or a top-level array throws inside JObject.Parse, ending in the catch
                // with PARSE_JSON_FAILED still set.
                JObject jsonObj = JObject.Parse(content);
                if (null == jsonObj || JTokenType.Object != jsonObj.Type)
                {
                    TFDebugLog.Error("response failed. tag: " + tag + " parse json string failed. ");
                    return returnData;
                }

                string flagKey = "flag";
                // The server's flag replaces the stage marker, and a missing "flag" field reads as
                // 0. From here on, flag means the server's result code, not a parse stage.
                returnData.flag = (HttpRespCode)JsonNetHelper.GetIntFromObj(jsonObj, flagKey, 0);
                returnData.moudle = JsonNetHelper.GetStringFromObj(jsonObj, "module", "");


                string succKey = "success";
                // "success" is tried as an object, then as an array, and otherwise read as a
                // string defaulting to empty. For example, "success":[1,2] yields that array's
                // JSON text as responseBody.
                JToken retJsonObj = JsonNetHelper.GetJsonObjectFromObj(jsonObj, succKey, null);
                JArray retJsonArray = JsonNetHelper.GetListFromObj(jsonObj, succKey, null);
                if (null!=retJsonObj)
                {
                    returnData.responseBody = retJsonObj.ToString();
                }
                else if (null != retJsonArray)
                {
                    returnData.responseBody = retJsonArray.ToString();
                }
                else
                {
                    returnData.responseBody = JsonNetHelper.GetStringFromObj(jsonObj, succKey, "");
                }

                TFDebugLog.Info(4096, "http response responseBody = ", returnData.responseBody);
            }
            catch (Exception aException)
            {
                string msg = aException.Message != null ? aException.Message : "[empty exception msg]";
                TFDebugLog.Error("parse http response failed. tag: " + tag + " ex type: " + aException.GetType().ToString() + " Exception: " + msg);
                TFDebugLog.Exception(aException);
            }
            return returnData;
        }

        #region 接收数据和错误处理
        /// <summary>
        /// Drops replies whose id is no longer tracked, for example because a timeout or an earlier
        /// reply already delivered it. Otherwise parsing continues on a pool thread with the unit
        /// attached.
        /// </summary>
        private static void _onResponse(HTTPRequest request, HTTPResponse response, string encKey)
        {
            if (null == request || null == HttpClientHelper.GetInstance().m_sentCmdDictionary)
            {
                return;
            }

            // The Tag was set to the sequence id in _sendRequest just before Send, and a resend
            // keeps the same object and Tag.
            long seqKey = (long)request.Tag;
            HttpSentUnit sentInfo = null;
            if (!HttpClientHelper.GetInstance().m_sentCmdDictionary.TryGetValue(seqKey, out sentInfo) || null == sentInfo)
            {
                return;
            }

            AsyncToParseResponseParam parParm = new AsyncToParseResponseParam();
            parParm.seqId = seqKey;
            parParm.item = sentInfo;
            ParseResponseDelegate pdDelegate = new ParseResponseDelegate(ParseResponse);
            pdDelegate.BeginInvoke(sentInfo.TagName, request, response, encKey, onParseResponseCallBack, parParm);
        }

        /// <summary>
        /// Runs on a pool thread, so ExtParseFunc also runs off the main thread. ExtParseFunc is
        /// applied only to replies whose final flag is SUCCESS.
        /// </summary>
        private static void onParseResponseCallBack(IAsyncResult result)
        {
            ParseResponseDelegate psDelegate = (ParseResponseDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            HttpResponseData responseData = psDelegate.EndInvoke(result);


            AsyncToParseResponseParam parParm = result.AsyncState as AsyncToParseResponseParam;

            long seqKey = parParm.seqId;
            HttpSentUnit sentInfo = parParm.item;

            if (null != sentInfo && null != sentInfo.ExtParseFunc)
            {
                if (null != responseData && HttpRespCode.SUCCESS == responseData.flag)
                {
                    //根据消息的不同解析出相应的C#数据结构
                    object parsedObj = null;
                    // The custom parser's return code and object are stored beside the raw body.
                    // The callback reads extParseCode rather than an exception when the conversion
                    // fails.
                    int parseErrorCode = sentInfo.ExtParseFunc(responseData.responseBody, out parsedObj);
                    responseData.extParseCode = parseErrorCode;
                    responseData.extParsedObj = parsedObj;
                }
            }

            AsyncParsedResponseData prParm = new AsyncParsedResponseData();
            prParm.seqId = seqKey;
            prParm.resp = responseData;
            HttpClientHelper.EnqueueAsyncParsedResponse(seqKey, prParm);
        }

        /// <summary>
        /// Runs on the coroutine. Holding back a reply is checked before a resend, which is checked
        /// before normal delivery. A reply that is held back is later delivered directly by
        /// _handleDelayResponse without any resend attempt.
        /// </summary>
        static void _notifyParsedResponse(AsyncParsedResponseData aprParm)
        {
            if (null == aprParm)
            {
                return;
            }
            long seqKey = aprParm.seqId;
            HttpSentUnit sentInfo = null;
            if (!HttpClientHelper.GetInstance().m_sentCmdDictionary.TryGetValue(seqKey, out sentInfo) || null == sentInfo)
            {
                return;
            }

            HttpResponseData responseData = aprParm.resp;
            if (_tryAddToDelayRespList(sentInfo, responseData))
            {
                return;
            }
            if (_tryAddToResentList(sentInfo, responseData))
            {
                return;
            }

            _notifyResponse(seqKey, sentInfo.RespCallback, responseData);
        }

        /// <summary>
        /// Any non-SUCCESS reply is retried while ReconnectTimes is positive. Example with 2: fail,
        /// resend (count 1), fail, resend (count 0), fail again, and that third reply is delivered.
        /// This gives three sends in all.
        /// </summary>
        static bool _tryAddToResentList(HttpSentUnit sentInfo, HttpResponseData resp)
        {
            if (null == sentInfo || null == resp)
            {
                return false;
            }

            if (HttpRespCode.SUCCESS != resp.flag && sentInfo.ReconnectTimes > 0)
            {
                GetInstance().m_resentSeqIdList.Add(sentInfo.SeqId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies only inside the window after sending. A reply arriving at or after
        /// CheckNetNotReachableSeconds is never held back.
        /// </summary>
        static bool _tryAddToDelayRespList(HttpSentUnit sentInfo, HttpResponseData resp)
        {
            if (null == sentInfo || null == resp)
            {
                return false;
            }

            long nowTime_t = FormatTime.CurrentDateTimeToTime_T();
            long timeSent_t = FormatTime.DateTimeToTimeT(sentInfo.SentTime);
            if (nowTime_t - timeSent_t >= sentInfo.CheckNetNotReachableSeconds)
            { 
                return false;
            }

            //判读延时时间内，响应结果不正确的情况并加入延时响应队列
            bool isCurrentNetNotReachable = (Application.internetReachability == NetworkReachability.NotReachable) && (HttpRespCode.SUCCESS != resp.flag);
            // NULL_RESPONSE is held even when the network looks reachable. Any other failure is
            // held only while Unity reports no connection.
            bool isCurrNullResp = (HttpRespCode.NULL_RESPONSE == resp.flag);
            if (isCurrentNetNotReachable || isCurrNullResp)
            {
                HttpDelayResponse hdr = new HttpDelayResponse(sentInfo, resp);
                GetInstance().m_delayReponseList.Add(hdr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delivers a result at most once per tracked id. Ids of zero or below skip tracking and
        /// are always passed to the callback.
        /// </summary>
        static void _notifyResponse(long seqId, HttpResponseCallback callback, HttpResponseData returnData)
        {
            string tagName = (null == returnData || null == returnData.tag) ? "" : returnData.tag;
            try
            {
                //是否为有效响应数据
                bool isCallbackOk = false;
                //互斥Key是否有效
                bool isUniqKeyValid = true;
                if (seqId <= 0 || null == HttpClientHelper.GetInstance().m_sentCmdDictionary)
                {
                    isCallbackOk = true;
                }
                else
                {
                    string uniqKey = "";
                    HttpSentUnit hsUnit = null;
                    if (HttpClientHelper.GetInstance().m_sentCmdDictionary.TryGetValue(seqId, out hsUnit) &&
                        hsUnit != null)
                    {
                        uniqKey = hsUnit.UniqMutexKey;
                    }

                    // Remove succeeds only for the first notification of an id. A later reply,
                    // timeout or delayed reply for the same id gets false and is logged and
                    // discarded.
                    isCallbackOk = HttpClientHelper.GetInstance().m_sentCmdDictionary.Remove(seqId);
                    HttpClientHelper.GetInstance().m_resentSeqIdList.Remove(seqId);

                    bool isMutexRemoved = true;
                    if (!string.IsNullOrEmpty(uniqKey) && null != HttpClientHelper.GetInstance().m_urlUniqMutexDictionary)
                    {
                        isMutexRemoved = HttpClientHelper.GetInstance().m_urlUniqMutexDictionary.Remove(uniqKey);
                    }
                    // Two waiting requests with the same mutex key share one entry. The first to
                    // answer removes it, so the second one's reply finds the key gone and is
                    // discarded.
                    isUniqKeyValid = string.IsNullOrEmpty(uniqKey) || isMutexRemoved;
                }

                if (isCallbackOk && isUniqKeyValid)
                {
                    if (null != callback)
                    {
                        NetDebugInfo(returnData);
                        callback(returnData);
                    }
                }
                else
                {
                    TFDebugLog.Info(tagName, " :recv invalid return data and discard");
                    NetDebugInfo(returnData);
                }
            }
            catch (Exception aException)
            {
                String exMsg = string.IsNullOrEmpty(aException.Message) ? "null msg" : aException.Message;
                TFDebugLog.Error(string.Format("[{0}] : {1} : exception: {2} , exType:{3}, tag : {4}", "HttpClientHelper", "_notifyResponse", exMsg, aException.GetType().ToString(), tagName));
                TFDebugLog.Exception(aException);
            }
        }
        #endregion

        private static void _notifyNetworkDisconnectResponse(string tagName, long seqId, HttpResponseCallback callback)
        {
            HttpResponseData rtnData = new HttpResponseData();
            rtnData.tag = tagName;
            rtnData.flag = HttpRespCode.NETWORK_DISCONNECTED;
            // The body is a small JSON object, so callers that parse responseBody still get valid
            // JSON.
            rtnData.responseBody = "{\"result\": \"Network disconnected\"}";
            _notifyResponse(seqId, callback, rtnData);
        }

        private static void _notifyTimeoutResponse(string tagName, long seqId, HttpResponseCallback callback)
        {
            HttpResponseData rtnData = new HttpResponseData();
            rtnData.tag = tagName;
            rtnData.flag = HttpRespCode.NETWORK_TIMEOUT;
            rtnData.responseBody = "{\"result\": \"Network timeout\"}";
            _notifyResponse(seqId, callback, rtnData);
        }

        private static void _notifySystemExceptionResponse(string tagName, HttpResponseCallback callback, string exMessage)
        {
            HttpResponseData rtnData = new HttpResponseData();
            rtnData.tag = tagName;
            rtnData.flag = HttpRespCode.POST_EXCEPTION;
            rtnData.responseBody = exMessage;
            // Id -1 keeps this out of the tracking tables. It is used when a request failed before
            // an id was assigned.
            _notifyResponse(-1, callback, rtnData);
        }

        #endregion

        #region HTTP-请求的构造
        public static void SetConfig(HttpConfig httpConfig)
        {
            // Must run before any request; Request and the URL builders dereference m_HttpConfig
            // without a null check.
            m_HttpConfig = httpConfig;
        }

        public static void SetCurrentDomain(string domain)
        {
            // Throws if SetConfig has not run yet.
            m_HttpConfig.CurrentDomain = domain;
        }

        public static void SetUserInfo(UserInfo userInfo)
        {
            m_UserInfo = userInfo;
        }

        /// <summary>
        /// Builds the JSON envelope sent with every request. Example: strParam "{\"id\":5}"
        /// produces an object with the user and device fields and "param":{"id":5}. channel_v is
        /// stored as a number and the other config fields as strings.
        /// </summary>
        static string _makeRequestContent(string strParam)
        {
            int userType = m_UserInfo.user_type;
            uint userId = m_UserInfo.userId;
            string token = m_UserInfo.token;

            int _apiV = m_HttpConfig.ApiVInt;
            string IMEI = m_HttpConfig.Imei;
            int _language_v = m_HttpConfig.LanVInt;
            int _channel_v = m_HttpConfig.ChannelInt;
            int _version_v = m_HttpConfig.VersionInt;

            JObject jObj = new JObject();
            jObj["user_id"] = userId.ToString();
            jObj["user_type"] = userType.ToString();
            jObj["IEMI"] = IMEI;
            jObj["language_v"] = _language_v.ToString();
            jObj["channel_v"] = _channel_v;
            jObj["api"] = _apiV.ToString();
            // The token is URL-encoded before insertion and omitted when empty. The whole envelope
            // is URL-encoded again later by makeUrlS.
            if (!string.IsNullOrEmpty(token))
            {
                jObj["token"] = UrlString.UrlEncode(token);
            }
            jObj["version"] = _version_v.ToString();
            if (!string.IsNullOrEmpty(strParam))
            {
                // Text that is not JSON makes JToken.Parse throw. In makeUrlS this ends in
                // "invalidUrl", which RequestS then reports as POST_EXCEPTION.
                JToken paramObj = JToken.Parse(strParam);
                if (null != paramObj)
                {
                    jObj["param"] = paramObj;
                }
            }
            return jObj.ToString();
        }

        static string _makeUploadContent(string strParam)
        {
            return _makeRequestContent(strParam);
        }

        /// <summary>
        /// Example: domain D, dir "api", entry "index.php", module "user", page "info". This gives
        /// D/api/index.php?m=user&amp;a=info&amp;request= followed by the URL-encoded, optionally
        /// AES-encrypted envelope. A non-empty php_domain replaces the configured domain.
        /// </summary>
        static string makeUrlS(string module, string page, string jsonStr = "", string php_domain = "", bool isEnctypt = true)
        {
            try
            {
                string domainUrl = m_HttpConfig.CurrentDomain;
                string fullUrl = string.IsNullOrEmpty(php_domain) ? domainUrl : php_domain;

                string phpApiDir = m_HttpConfig.PhpApiDir;
                if (!string.IsNullOrEmpty(phpApiDir))
                {
                    fullUrl += ("/" + phpApiDir);
                }

                string phpApiEntry = m_HttpConfig.PhpApiEntry;
                if (!string.IsNullOrEmpty(phpApiEntry))
                {
                    fullUrl += ("/" + phpApiEntry);
                }

                if (!string.IsNullOrEmpty(module))
                {
                    fullUrl += "?m=" + module;
                }
                if (!string.IsNullOrEmpty(page))
                {
                    fullUrl += "&a=" + page;
                }

                string urlTail = "&request=";
                TFDebugLog.Info(2048, "RequestS jsonStr:  ", jsonStr);
                string reqString = _makeRequestContent(jsonStr);
                string contentStr = reqString;
                TFDebugLog.Info(2048, "RequestS before aes, reqStr length:  ", reqString.Length.ToString());

                string aesStr = "";
                if (isEnctypt)
                {
                    // TFEncrypt.AES128Encrypt takes no key argument here; it is separate from the
                    // reply key that RequestS passes to ParseResponse.
                    aesStr = TFEncrypt.AES128Encrypt(reqString);
                    TFDebugLog.Info(2048, "RequestS after aes, encryptRet: ", aesStr);
                    contentStr = UrlString.UrlEncode(aesStr);
                }
                else
                {
                    contentStr = UrlString.UrlEncode(reqString);
                }
                TFDebugLog.Info(2048, "RequestS after UrlEncode, contentStr: ", contentStr);
                urlTail = StringBuilderHelper.GetString(2048, urlTail, contentStr);

                string totalUrl = StringBuilderHelper.GetString(2048, fullUrl, urlTail);
                TFDebugLog.Info(2048, "HttpRequest fullUrl: ", totalUrl);
                return totalUrl;
            }
            catch (Exception aException)
            {
                TFDebugLog.Exception(aException);
            }
            // Returned on any exception. RequestS then fails on new Uri and reports POST_EXCEPTION
            // to the caller.
            return "invalidUrl";
        }

        /// <summary>
        /// Builds the same query shape as makeUrlS but from the payment directory and entry. The
        /// envelope is encrypted with AES-128 ECB under PaymentEncryptKey whenever that key is
        /// non-empty.
        /// </summary>
        static string makePayUrl(string module, string page, string jsonStr = "", string php_domain = "")
        {
            try
            {
                string domainUrl = m_HttpConfig.CurrentDomain;
                string fullUrl = string.IsNullOrEmpty(php_domain) ? domainUrl : php_domain;

                string phpApiDir = m_HttpConfig.PhpPayApiDir;
                if (!string.IsNullOrEmpty(phpApiDir))
                {
                    fullUrl += ("/" + phpApiDir);
                }

                string phpApiEntry = m_HttpConfig.PhpPayApiEntry;
                if (!string.IsNullOrEmpty(phpApiEntry))
                {
                    fullUrl += ("/" + phpApiEntry);
                }

                if (!string.IsNullOrEmpty(module))
                {
                    fullUrl += "?m=" + module;
                }
                if (!string.IsNullOrEmpty(page))
                {
                    fullUrl += "&a=" + page;
                }

                string urlTail = "&request=";
                TFDebugLog.Info(2048, "PaymentRequest jsonStr: ", jsonStr);
                string reqString = _makeRequestContent(jsonStr);
                string contentStr = reqString;
                TFDebugLog.Info(2048, "payment- before aes, reqStr length: ", reqString.Length.ToString());

                string aesStr = "";
                if (!string.IsNullOrEmpty(PaymentEncryptKey))
                {
                    aesStr = AES128.Aes128EcbEncrypt(reqString, PaymentEncryptKey);
                    TFDebugLog.Info(2048, "payment- after aes, encryptRet: ", aesStr);
                    contentStr = UrlString.UrlEncode(aesStr);
                }
                else
                {
                    contentStr = UrlString.UrlEncode(reqString);
                }
                TFDebugLog.Info(2048, "payment- after UrlEncode, contentStr: ", contentStr);
                urlTail = StringBuilderHelper.GetString(1024, urlTail, contentStr);

                string totalUrl = StringBuilderHelper.GetString(1024, fullUrl, urlTail);
                TFDebugLog.Info(2048, "HttpRequest fullUrl: ", totalUrl);
                return totalUrl;
            }
            catch (Exception aException)
            {
                TFDebugLog.Exception(aException);
            }
            // Makes new Uri throw in RequestS, so the payment caller gets a POST_EXCEPTION reply.
            return "invalidPayUrl";
        }

        /// <summary>
        /// 上传请求的地址
        /// </summary>
        /// <param name="module"></param>
        /// <param name="page"></param>
        /// <param name="jsonStr"></param>
        /// <param name="php_domain"></param>
        /// <returns></returns>
        static string makeUploadUrl(string module, string page, string jsonStr = "", string php_domain = "")
        {
            // Only the path and the m and a parameters are built here; the request data travels
            // separately in RequestUploadS.
            try
            {
                string domainUrl = m_HttpConfig.CurrentDomain;
                string fullUrl = string.IsNullOrEmpty(php_domain) ? domainUrl : php_domain;

                string phpApiDir = m_HttpConfig.PhpApiDir;
                if (!string.IsNullOrEmpty(phpApiDir))
                {
                    fullUrl += ("/" + phpApiDir);
                }

                string phpApiEntry = m_HttpConfig.PhpApiEntry;
                if (!string.IsNullOrEmpty(phpApiEntry))
                {
                    fullUrl += ("/" + phpApiEntry);
                }

                if (!string.IsNullOrEmpty(module))
                {
                    fullUrl += "?m=" + module;
                }
                if (!string.IsNullOrEmpty(page))
                {
                    fullUrl += "&a=" + page;
                }
                string totalUrl = StringBuilderHelper.GetString(2048, fullUrl);
                TFDebugLog.Info(2048, "HttpRequest fullUrl: ", totalUrl);
                return totalUrl;
            }
            catch (Exception aException)
            {
                TFDebugLog.Exception(aException);
            }
            return "invalidUploadUrl";
        }
        #endregion

        #region HTTP-请求的发送
        /// <summary>
        /// Assigns the next sequence id and records an HttpSentUnit. When bWaitResponse is set, it
        /// also stamps the mutex key, then tags and sends the request. HttpSendParam values
        /// override the unit's timeouts, retry count and custom parser; otherwise CreatUnit's
        /// values stand.
        /// </summary>
        private static HttpSentUnit _sendRequest(HTTPRequest request, HttpResponseCallback callback, string name, string mutexKey, bool bWaitResponse, HttpSendParam sentParam)
        {
            if (null == request)
            {
                TFDebugLog.Error("HttpClientHelper: invalid request to sent");
                return null;
            }

            HttpSentUnit sentUnit = null;
            long newSeqId = GetInstance().m_nextRequestSequenceId++;
            if (null != HttpClientHelper.GetInstance().m_sentCmdDictionary)
            {
                // A non-waiting request stores an empty key, so _notifyResponse skips the mutex
                // check and delivers its reply whenever the id is still tracked.
                string uniqKey = bWaitResponse ? mutexKey : "";
                sentUnit = HttpSentUnit.CreatUnit(newSeqId, request, callback, DateTime.UtcNow, name, uniqKey);
                if (null != sentParam)
                {
                    sentUnit.TimeoutSeconds = sentParam.TimeoutSeconds;
                    sentUnit.CheckNetNotReachableSeconds = sentParam.CheckNetNotReachableSeconds;
                    sentUnit.ReconnectTimes = sentParam.ReconnectTimes;
                    sentUnit.ExtParseFunc = sentParam.ExtParseFunc;
                }

                HttpClientHelper.GetInstance().m_sentCmdDictionary[newSeqId] = sentUnit;
            }
            if (bWaitResponse)
            {
                if (null != HttpClientHelper.GetInstance().m_urlUniqMutexDictionary)
                {
                    // Re-sending a waiting request with the same key overwrites the timestamp,
                    // which restarts that key's 120-second expiry.
                    HttpClientHelper.GetInstance().m_urlUniqMutexDictionary[mutexKey] = DateTime.UtcNow;
                }
            }

            // The id must be in the Tag before Send, because _onResponse reads it back to find the
            // unit.
            request.Tag = newSeqId;
            _sendRequestImmediately(request);
            return sentUnit;
        }

        static void _sendRequestImmediately(HTTPRequest request)
        {
            // Also used by _handleRequestResent to send an already-tagged request again.
            if (null != request)
            {
                request.Send();
            }
        }
        #endregion
    }
}
