/*
 * Sends the server logout call as a fire-and-forget HTTP request. The response handler does
 * nothing, and any exception from issuing the request is logged and swallowed.
 */
using Newtonsoft.Json.Linq;
using System;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Pattern;
using ObdaVel.Public;

namespace ObdaVel.OnlineState
{
    public class LogoutHttpRequest : Singleton<LogoutHttpRequest> {

        public LogoutHttpRequest (){}

        public void RequestLogout() {
            try {                
                //发送http请求
                HttpClientHelper.Request("OnLogout", "Userinfo", "onuserlogout",
                    (HttpResponseData responseData) => {return;}, string.Empty, true, string.Empty, null);
                
            } catch (Exception e) {
				Gaple.TFDebugLog.Exception(e);               
            }
        }
        
    }
}
