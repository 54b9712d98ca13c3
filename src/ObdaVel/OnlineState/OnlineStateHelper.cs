/*
 * Asks the server for the user's online status and reports it through a callback as an integer
 * code plus an OnlineStateInfo. RequestOnlineState sends the request, and its response handler
 * passes the raw response to _parseOnlineInfo. That method checks for a null response, a
 * non-success flag and a failed decode in turn. A throw while sending is logged and reported to
 * the callback as code 301 with null info.
 */
using System;
using Newtonsoft.Json.Linq;
using Gaple;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Utils;

namespace ObdaVel.OnlineState
{
    public class OnlineStateHelper
    {
        public OnlineStateHelper() {}

        /// <summary>
        /// 请求用户在线状态
        /// </summary>
        /// <param name="callback"></param>
        public void RequestOnlineState(HttpCommonCallback callback)
        {
            try
            {
                HttpClientHelper.Request("Request-Online-State", "Userinfo", "getuserstatus", 
                    (HttpResponseData responseData) =>
                    {
                        OnlineStateInfo onlineInfo = null;
                        // Codes are 0 when decoded, -1 for no response, -2 when the flag is not
                        // SUCCESS and -3 when decoding fails; onlineInfo is non-null only with 0.
                        int ret = _parseOnlineInfo(responseData, out onlineInfo);
                        
                        if (null != callback)
                        {
                            callback(ret, onlineInfo);
                        }
                        
                        return;
                    }, string.Empty, true, string.Empty, null);
            }
            catch (Exception e)
            {
                string exceptionMsg = null != e.Message ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]"
                    , ":" + " request-game-cfg Err. Exception: ", exceptionMsg);

                if (null != callback)
                {
                    // Only a send-time exception produces 301, so callers can tell it apart from
                    // the zero-or-negative parse codes.
                    callback(301, null);
                }
            }
        }
        
        /// <summary>
        /// 解析http返回数据为OnlineStateInfo结构体
        /// </summary>
        /// <param name="responseData"></param>
        /// <param name="outInfo"></param>
        /// <returns></returns>
        int _parseOnlineInfo(HttpResponseData responseData, out OnlineStateInfo outInfo)
        {
            // The out value must be set on every path, so it starts null and stays null on each
            // failure return.
            outInfo = null;
            
            if (null == responseData)
            {
                TFDebugLog.Error("[" , GetType() , "]: " , " response null");
                return -1;
            }
            
            if (HttpRespCode.SUCCESS != responseData.flag)
            {
                TFDebugLog.Error("[" + GetType() + "]: " + "ret failed");
                return -2;
            }
            
            OnlineStateInfo onlineInfo = new OnlineStateInfo();
            bool success = onlineInfo.Decode(responseData.responseBody);
            if (success)
            {
                outInfo = onlineInfo;
                return 0; 
            }
            else
            {
                return -3;
            }
        }
    }
}
