/*
 * Turns the registration-pack HTTP call into an event on the injected dispatcher, so
 * DownLoadGetRegistPacksNetMsgProxyCommand waits for the reply by subscribing instead of passing a
 * callback. The request goes to the Regaward module, and exceptions raised while setting it up are
 * logged and reported through the same event.
 */
using ObdaVel;

using ObdaVel.Http;
using ObdaVel.Public;

using LitJson;
using System;

using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;

namespace Obdavel.Lobby
{
    /// <summary>
    /// Sends an empty JSON body to "getInitialReward". The reply, or a REQUST_WRAPPER_EXCEPTION
    /// response on exception, is raised as EVENT_RETURN_GET_REGIST_PACKS_RES.
    /// </summary>
    public class RegistPacksHttpService : IRegistPacksHttpService, IHttpService
    {
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public void RequeestGetRegistPacks()
        {
            try
            {
                JsonData d = new JsonData();
                string body = d.ToJson();
                HttpClientHelper.Request("GetRegistPacks"
                , "Regaward"
                , "getInitialReward"
                , delegate(HttpResponseData responseData)
                {
                    // The server reply is forwarded unchanged. Reading its chips field is left to
                    // the command.
                    this.dispatcher.Dispatch(RegistPacksHttpServiceEvent.EVENT_RETURN_GET_REGIST_PACKS_RES, responseData);
                }
                , body, true, string.Empty);
            }
            catch (Exception ex)
            {
                string msgEx = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", " request-GetRegistAward Err. Exception: ", msgEx);
                // Listeners still get the event when the call could not be started, and can tell
                // from the flag that it failed.
                HttpResponseData http_resp = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                this.dispatcher.Dispatch(RegistPacksHttpServiceEvent.EVENT_RETURN_GET_REGIST_PACKS_RES, http_resp);
            }
        }
    }

}
