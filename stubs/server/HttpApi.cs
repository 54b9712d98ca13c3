// Stand-in for the game's HTTP API server (not available here): answers the client's module/page calls on
// 127.0.0.1 in the client's envelope (request=UrlEncode(AES-128-ECB(json)); reply the same), computed from a
// small in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using ObdaVel.Basement.Security;
using ObdaVel.Utils;
using ObdaVel.Utils.Security;

namespace ObdaVel.Server
{
    public partial class HttpApi
    {
        /// <summary>A handler gets the caller (null before login), the call's "param" and the whole request.</summary>
        public delegate JToken Handler(User user, JObject param, JObject request);

        /// <summary>The pay API's folder (host.json's php_api_payment_dir).</summary>
        public const string PayDir = "pay";

        /// <summary>The keys the client sets in StartMainCommand (TFEncrypt.SetEncryptKey / SetPayEncryptKey).</summary>
        public const string EncryptKey = "ENCRYPT_KEY_PLACEHOLDER";
        public const string PayEncryptKey = "PAY_ENCRYPT_KEY_PLACEHOLDER";

        public const int FLAG_FAILED = 0;
        public const int FLAG_SUCCESS = 1;

        private readonly HttpListener m_listener = new HttpListener();
        private readonly Dictionary<string, Handler> m_handlers = new Dictionary<string, Handler>();
        private readonly Dictionary<string, Handler> m_payHandlers = new Dictionary<string, Handler>();
        public readonly ServerState State;
        public readonly string Prefix;

        public HttpApi(ServerState state, int port)
        {
            State = state;
            Prefix = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(Prefix);
            RegisterHandlers();
        }

        /// <summary>Plain calls: "m/a" → handler.</summary>
        public void On(string module, string page, Handler handler)
        {
            m_handlers[module + "/" + page] = handler;
        }

        /// <summary>Calls on the pay API (pay key).</summary>
        public void OnPay(string module, string page, Handler handler)
        {
            m_payHandlers[module + "/" + page] = handler;
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(_loop) { IsBackground = true, Name = "HttpApi" }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        private void _loop()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => _serve(ctx));
            }
        }

        private static Dictionary<string, string> _query(string rawUrl)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            int start = rawUrl.IndexOf('?');
            if (start < 0)
            {
                return query;
            }
            foreach (string pair in rawUrl.Substring(start + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    query[pair.Substring(0, eq)] = UrlString.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return query;
        }

        private void _serve(HttpListenerContext ctx)
        {
            string body;
            try
            {
                body = Answer(ctx.Request.RawUrl);
                if (body == null)
                {
                    // A test's outage: the domain answers as one that is down.
                    ctx.Response.StatusCode = 503;
                    body = "";
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[http] " + ex);
                ctx.Response.StatusCode = 500;
                body = "";
            }
            byte[] data = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        /// <summary>Answers one call given its raw URL; the reply body as the client receives it (null: HTTP 503, a test's outage).</summary>
        public string Answer(string rawUrl)
        {
            // host.json's php_backup_host: the disaster-recovery lookup, a plain GET naming this host again.
            if (rawUrl.Split('?')[0].TrimEnd('/') == "/backup")
            {
                Interlocked.Increment(ref State.BackupLookups);
                Console.WriteLine("[http] backup host lookup");
                // The recovery host is this server under its own path ("/dr"), so its use shows in the paths the server receives.
                return new JObject { ["host"] = Prefix + "dr", ["tips"] = "", ["btnCode"] = 0, ["btnText"] = "", ["url"] = "" }.ToString();
            }
            Dictionary<string, string> query = _query(rawUrl);
            string module, page, request;
            query.TryGetValue("m", out module);
            query.TryGetValue("a", out page);
            query.TryGetValue("request", out request);
            if (module == "Core" && (page == "indexs" || page == "facebooks"))
            {
                lock (NetServer.Gate)
                {
                    State.LoginPaths.Add(rawUrl.Split('?')[0]);
                }
                if (State.DomainsDown && !rawUrl.StartsWith("/dr/"))
                {
                    return null;
                }
            }
            bool isPay = rawUrl.Contains("/" + PayDir + "/");
            string key = TFEncrypt.MD5Encrypt(isPay ? PayEncryptKey : EncryptKey).Substring(0, 16);

            JObject req = JObject.Parse(AES128.Aes128EcbDecrypt(request, key));
            JObject param = req["param"] as JObject ?? new JObject();
            User user = State.FindUser(req);
            Console.WriteLine("[http] " + module + "/" + page + " " + param.ToString(Newtonsoft.Json.Formatting.None));

            Handler handler;
            JObject reply = new JObject { ["module"] = module };
            if ((isPay ? m_payHandlers : m_handlers).TryGetValue(module + "/" + page, out handler))
            {
                JToken success;
                try
                {
                    // The hall and the table change the same users under this lock.
                    lock (NetServer.Gate)
                    {
                        success = handler(user, param, req);
                    }
                    reply["flag"] = FLAG_SUCCESS;
                }
                catch (ApiError err)
                {
                    success = err.Message;
                    reply["flag"] = err.Flag;
                }
                reply["success"] = success ?? new JObject();
            }
            else
            {
                reply["flag"] = FLAG_FAILED;
                reply["success"] = "paramerror";
            }
            return UrlString.UrlEncode(AES128.Aes128EcbEncrypt(reply.ToString(Newtonsoft.Json.Formatting.None), key));
        }
    }

    /// <summary>A call that fails: the reply carries this flag and message.</summary>
    public class ApiError : Exception
    {
        public readonly int Flag;

        public ApiError(int flag, string message) : base(message)
        {
            Flag = flag;
        }
    }
}
