/*
 * A singleton that asks the HTTP backend for the reward given after the rummy guidance and reports
 * the outcome on its own public EventDispatcher. The request body is JSON with act set to
 * getReward. The response passed to the callback, or a wrapper-exception response if the request
 * throws, is dispatched as EVENT_AWARD_AFTER_RUMMY_GUIDANCE, and RummyGuidanceMsgProxy listens for
 * that event.
 */
using System;
using UnityEngine;

using LitJson;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

using Gaple;
using ObdaVel.Http;
using ObdaVel.Pattern;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceHttpService : Singleton<RummyGuidanceHttpService>
    {
        public EventDispatcher dispatcher = new EventDispatcher();

        public void RequestAwardAfterRummyGuidance()
        {
            try
            {
                JsonData reqJson = new JsonData();
                reqJson["act"] = "getReward";
                string values = JsonMapper.ToJson(reqJson);
                HttpClientHelper.Request("GetAwardAfteRummyGuidance", "Userinfo", "noviceGuide", (HttpResponseData responseData) =>
                {
                    dispatcher.Dispatch(RummyGuidanceMsgProxy.RummyGuidanceHttpServiceEvent.EVENT_AWARD_AFTER_RUMMY_GUIDANCE, responseData);
                }, values);
            }
            catch (Exception e)
            {
                // A null exception message is replaced with fixed text so the log line always has
                // content.
                string msg = null == e.Message ? "empty exception msg" : e.Message;
                TFDebugLog.Error("[", GetType(), "]", ":", " request-game-cfg Err. Exception: ", msg);
                // An exception turns into a REQUST_WRAPPER_EXCEPTION response, which the proxy
                // handles as a failure.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(RummyGuidanceMsgProxy.RummyGuidanceHttpServiceEvent.EVENT_AWARD_AFTER_RUMMY_GUIDANCE, responseData);

            }
        }

    }
}
