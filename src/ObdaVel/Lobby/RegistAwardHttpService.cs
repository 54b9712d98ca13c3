/*
 * Turns the two registration-reward HTTP calls into events on the injected dispatcher, so command
 * classes subscribe to an event instead of passing callbacks. Each method builds an empty body and
 * hands the call to HttpClientHelper together with a completion delegate. If setting up the call
 * throws, the method reports the failure through the same event instead of letting the exception
 * escape. Listeners therefore receive network results and local exceptions as the same
 * HttpResponseData type and must check its flag.
 */
using System;
using LitJson;

using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;

using ObdaVel;

using ObdaVel.Http;
using ObdaVel.Public;

namespace Obdavel.Lobby
{
    /// <summary>
    /// Both requests send an empty JSON object to the "Regaward" module. Each reply, or a synthetic
    /// REQUST_WRAPPER_EXCEPTION response if the call throws, is raised on this service's own
    /// dispatcher.
    /// </summary>
    public class RegistAwardHttpService : IRegistAwardHttpService, IHttpService
    {
        /// <summary>
        /// Both methods dispatch on this injected dispatcher. Commands reach it through the
        /// interface and subscribe to it directly.
        /// </summary>
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public void RequestRegistAwardInfo()
        {
            string resource = "getreginfo";
            try
            {
                // Nothing is added to the JsonData, so the body carries no parameters.
                JsonData d = new JsonData();
                string body = d.ToJson();
                // The delegate runs when HttpClientHelper completes the call, and it forwards the
                // response unchanged to listeners of EVENT_RETURN_REGIST_AWARD_INFO.
                HttpClientHelper.Request("GetRegistAwardInfo"
                    , "Regaward"
                    , resource
                    , delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(RegistAwardHttpServiceEvent.EVENT_RETURN_REGIST_AWARD_INFO, responseData);
                    }
                    , body
                    , true
                    , string.Empty);
            }
            catch (Exception ex)
            {
                // Falls back to a fixed text when the exception has no message, so the log line
                // always carries a reason.
                string msgEx = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-GetRegistAwardInfo Err. Exception: ", msgEx);
                // A response built only from the exception code is dispatched in place of a server
                // reply. Listeners waiting on the event are still reached and can tell from the
                // flag that the call failed.
                HttpResponseData http_resp = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(RegistAwardHttpServiceEvent.EVENT_RETURN_REGIST_AWARD_INFO, http_resp);
            }
        }

        /// <summary>
        /// Follows the same pattern as RequestRegistAwardInfo, but uses the getregaward resource
        /// and raises EVENT_RETURN_GET_REGIST_AWARD_RES, which
        /// DownLoadGetRegistAwardNetMsgProxyCommand waits for.
        /// </summary>
        public void RequeestGetRegistAward()
        {
            string resource = "getregaward";
            try
            {
                JsonData d = new JsonData();
                string body = d.ToJson();
                HttpClientHelper.Request("GetRegistAward"
                    , "Regaward"
                    , resource
                    , delegate(HttpResponseData responseData)
                    {
                        this.dispatcher.Dispatch(RegistAwardHttpServiceEvent.EVENT_RETURN_GET_REGIST_AWARD_RES, responseData);
                    }
                    , body
                    , true
                    , string.Empty);
            }
            catch (Exception ex)
            {
                string msgEx = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-GetRegistAward Err. Exception: ", msgEx);
                HttpResponseData http_resp = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(RegistAwardHttpServiceEvent.EVENT_RETURN_GET_REGIST_AWARD_RES, http_resp);
            }
        }
    }
}
