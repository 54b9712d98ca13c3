/*
 * Sends the get-sign-award HTTP request and reports the outcome as EVENT_RETURN_GET_SIGN_AWARD_RES
 * on the injected dispatcher, with the response data as payload. The request body is serialised
 * from a new LitJson JsonData with no fields set. Listeners such as Click_Sign_In_Btn_Command
 * receive either the helper's response or a wrapper-exception response built here.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;
using System;
using ObdaVel.Lobby;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Utils;
using ObdaVel.DCenter;
using ObdaVel;
using Gaple;

namespace ObdaVel.Lobby
{
    public class SignAwardHttpService : ISignAwardHttpService, IHttpService
    {

        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public void RequestGetSignAward()
        {
            // Request code sent along with the two service names to HttpClientHelper.Request.
            string code = "getsigaward";
            try
            {
                JsonData requestJson = new JsonData();
                string szJson = requestJson.ToJson();

                HttpClientHelper.Request(
                    "SigninAward",
				    "Signinaward",
                    code,
                    (responseData) =>
                    {
                        // Whatever response object the helper hands to this callback is forwarded
                        // unchanged as the event data.
                        dispatcher.Dispatch(SigninAwardServiceEvent.EVENT_RETURN_GET_SIGN_AWARD_RES, responseData);
                    },
                    szJson,
                    true,
                    string.Empty,
                    null
                    );
            }
            catch (Exception ex)
            {
                // Errors thrown while building or sending the request are turned into a
                // REQUST_WRAPPER_EXCEPTION response, so the waiting listener still runs and removes
                // itself.
                string errorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " request-signin Err. Exception: ", errorMsg);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(SigninAwardServiceEvent.EVENT_RETURN_GET_SIGN_AWARD_RES, responseData);
            }
        }
    }
}
