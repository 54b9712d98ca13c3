/*
 * Sends two login-award HTTP requests and reports every outcome as a dispatched event. Each method
 * passes a request name, "Loginaward", a module string and a body to HttpClientHelper.Request,
 * whose callback re-dispatches the HttpResponseData under that method's event. If building or
 * starting the request throws, the method logs the message and dispatches a synthetic response
 * with REQUST_WRAPPER_EXCEPTION under the same event. Listeners therefore get that event on both
 * paths and must read the response code to tell them apart. The dispatcher must be injected before
 * either request is made.
 */
using Gaple;
using LitJson;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Http;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Each request answers through the injected dispatcher with a response object, on success or
    /// failure.
    /// </summary>
    public class LoginAwardHttpService : ILoginAwardHttpService, IHttpService
    {
        /// <summary>
        /// Set by injection; both the success callbacks and the failure paths dispatch through it.
        /// </summary>
        [Inject]
        public IEventDispatcher dispatcher { get; set; }
        public LoginAwardHttpService()
        {
        }

        /// <summary>
        /// 请求登录奖励信息
        /// </summary>
        public void RequestLoginAwardInfo()
        {
            string module = "logininfo";
            try
            {
                // An empty JSON object is sent as the request body.
                JsonData jsData = new JsonData();
                string requestBody = jsData.ToJson();

                HttpClientHelper.Request("RequestLoginAwardInfo", "Loginaward", module, 
                    delegate (HttpResponseData responseData)
                {
                    // The response is forwarded as received, so listeners do their own decoding
                    // and status checks.
                    dispatcher.Dispatch(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO, responseData);
                },requestBody);
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message != null ? ex.Message : "empty exception msg";
                Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-friendlist Err. Exception: ", exMsg);

                //构建虚拟返回
                HttpResponseData resData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(LoginAwardServiceEvent.EVENT_RETURN_LOGIN_AWARD_INFO, resData);
            }
        }

        /// <summary>
        /// 请求领取奖励数据
        /// </summary>
        public void RequestGetAwardData()
        {
            string module = "getaward";
            try
            {
                // This request sends an empty body.
                HttpClientHelper.Request("GetAward", "Loginaward", module,
                    delegate (HttpResponseData responseData)
                    {
                        // Uses a different event from the info request so that claim results and
                        // award info can be handled separately.
                        dispatcher.Dispatch(LoginAwardServiceEvent.EVENT_GET_AWARD, responseData);
                    }, string.Empty);
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message != null ? ex.Message : "empty exception msg";
                Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-signin Err. Exception: ", exMsg);

                //构建虚拟返回
                HttpResponseData resData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(LoginAwardServiceEvent.EVENT_GET_AWARD, resData);
            }
        }
    }
}
