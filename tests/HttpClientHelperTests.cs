/*
 * Two tests drive HttpClientHelper against an HttpListener on a free local port, whose background
 * threads answer while the test thread pumps frames with Frames.Until until the helper's callback
 * fills in the response. The first test checks the request's URL-encoded AES envelope and the
 * parsed reply. The second fails every attempt with status 500 and counts the attempts and how
 * many were open at once.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using ObdaVel.Basement.Security;
using ObdaVel.Http;
using ObdaVel.Utils;
using ObdaVel.Utils.Security;
using Xunit;

namespace ObdaVel.Tests
{
    public class HttpClientHelperTests
    {
        /// <summary>
        /// A request through HttpClientHelper, configured as StartMainCommand configures it, reaches a local
        /// listener in the AES/URL envelope, and the listener's reply comes back parsed.
        /// </summary>
        [Fact]
        public void RequestRoundTripsThroughTheEnvelope()
        {
            int port = Frames.FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string seenUrl = null;
            JObject seenRequest = null;
            new Thread(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                seenUrl = ctx.Request.RawUrl;
                // The 9 skips the length of "&request=": "...&a=indexs&request=ABC" yields "ABC",
                // so the request value must be the last parameter in the URL.
                string raw = seenUrl.Substring(seenUrl.IndexOf("&request=", StringComparison.Ordinal) + 9);
                // The envelope is undone in reverse order, URL-decoding first and then AES-128 ECB
                // decrypting with the same TFEncrypt key the client encrypts with.
                seenRequest = JObject.Parse(AES128.Aes128EcbDecrypt(UrlString.UrlDecode(raw), TFEncrypt.makeEncryptKey()));
                // The reply echoes param.n, so with n = 42 the body becomes {"echo":42} and the
                // check on echo proves the request's parameters really arrived.
                string reply = "{\"flag\":1,\"module\":\"Core\",\"success\":{\"echo\":" + seenRequest["param"]["n"] + "}}";
                byte[] body = Encoding.UTF8.GetBytes(UrlString.UrlEncode(AES128.Aes128EcbEncrypt(reply, TFEncrypt.makeEncryptKey())));
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }) { IsBackground = true }.Start();

            // Both keys are set before the request so that makeEncryptKey gives the listener
            // thread and the client the same key.
            TFEncrypt.SetEncryptKey("ENCRYPT_KEY_PLACEHOLDER");
            TFEncrypt.SetPayEncryptKey("PAY_ENCRYPT_KEY_PLACEHOLDER");
            HttpClientHelper.GetInstance().Init();
            HttpClientHelper.SetConfig(new HttpClientHelper.HttpConfig
            {
                CurrentDomain = "http://127.0.0.1:" + port,
                PhpApiDir = "api",
                PhpApiEntry = "index.php",
                UseDecryptForCommRes = true,
                UseDecryptForPayRes = true,
                UseDecryptForReq = true,
            });
            HttpClientHelper.SetUserInfo(new HttpClientHelper.UserInfo { userId = 7, user_type = 1, token = "tok" });

            HttpResponseData response = null;
            HttpClientHelper.Request("test", "Core", "indexs", resp => response = resp, "{\"n\":42}");

            Assert.True(Frames.Until(() => response != null));
            listener.Close();
            // The path is built from PhpApiDir and PhpApiEntry, then the module as m and the
            // action as a.
            Assert.StartsWith("/api/index.php?m=Core&a=indexs&request=", seenUrl);
            // The userId given to SetUserInfo travels inside the encrypted request as user_id.
            Assert.Equal("7", (string)seenRequest["user_id"]);
            Assert.Equal(HttpRespCode.SUCCESS, response.flag);
            Assert.Equal(42, (int)JObject.Parse(response.responseBody)["echo"]);
        }

        /// <summary>
        /// A request sent with retries (as the logins send theirs) that keeps failing is sent again only once the
        /// last try's failure has come back, until the retries are used up; then its caller hears the failure.
        /// </summary>
        [Fact]
        public void FailedRequestRetriesOneAtATime()
        {
            int port = Frames.FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // These counters are shared by the handler threads and only touched under gate;
            // mostInFlight keeps the highest number of attempts open at once.
            int tries = 0, inFlight = 0, mostInFlight = 0;
            object gate = new object();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Closing the listener makes GetContext throw, which ends this loop.
                    try { ctx = listener.GetContext(); } catch (HttpListenerException) { return; }
                    // Each request gets its own thread, so a retry sent during the 300 ms sleep
                    // shows as a second attempt in flight instead of waiting its turn.
                    new Thread(() =>
                    {
                        lock (gate) { tries++; mostInFlight = Math.Max(mostInFlight, ++inFlight); }
                        Thread.Sleep(300);
                        lock (gate) { inFlight--; }
                        ctx.Response.StatusCode = 500;
                        ctx.Response.Close();
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();

            HttpClientHelper.GetInstance().Init();
            HttpResponseData response = null;
            // With ReconnectTimes = 2 the first try plus two retries give the 3 attempts the test
            // expects.
            HttpClientHelper.RequestS("retry", "http://127.0.0.1:" + port + "/", "", "", resp => response = resp, false, new HttpSendParam { ReconnectTimes = 2 });

            Assert.True(Frames.Until(() => response != null));
            // Ten more frames give any late retry time to arrive before the attempts are counted.
            Frames.Run(10);
            listener.Close();
            Assert.NotEqual(HttpRespCode.SUCCESS, response.flag);
            lock (gate)
            {
                Assert.Equal(3, tries);
                Assert.Equal(1, mostInFlight);
            }
        }
    }
}
