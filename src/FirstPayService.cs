/*
 * Sends the two first-pay HTTP requests, one fetching the reward data and one confirming the
 * claim. Each response goes to listeners on the service's own dispatcher as a decode command. Both
 * requests catch synchronous failures and dispatch a wrapper-exception response in place of a
 * server reply. A static flag stops a second confirm request from starting while one is still
 * outstanding.
 */
using System;
using Gaple;
using strange.extensions.dispatcher.eventdispatcher.impl;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Pattern;

public class FirstPayService : Singleton<FirstPayService>
{
    public EventDispatcher dispatcher = new EventDispatcher();
    /// <summary>
    /// Static, so the guard holds across every instance; it is set when a confirm request starts
    /// and cleared either in the response callback or in the catch.
    /// </summary>
    private static bool isRun = false;

    /// <summary>
    /// request first pay award data
    /// </summary>
    public void RequestFirstPayAwardData()
    {
        try
        {
            HttpClientHelper.Request("FirstPayAward", "Package",
                "firstRecharge", responseData =>
                {
                    dispatcher.Dispatch(FirstPayEvent.CMD_DECODE_REQUEST_FIRSTPAY_REWARD_DATA, responseData);
                });
        }
        catch (Exception e)
        {
            var exception_log = e.Message != null ? e.Message : "empty exception msg";
            TFDebugLog.Error("[", GetType(), "]", ":",
                " request-game-cfg Err. Exception: ", exception_log);
            // On a synchronous failure a REQUST_WRAPPER_EXCEPTION response is dispatched, so
            // listeners always receive an answer.
            var response_data = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
            dispatcher.Dispatch(FirstPayEvent.CMD_DECODE_REQUEST_FIRSTPAY_REWARD_DATA, response_data);
        }
    }

    /// <summary>
    /// Request to confirm get first pay award
    /// </summary>
    public void ConfirmGetFirstPayAward()
    {
        // A call made while a confirm request is in flight returns without sending or dispatching
        // anything.
        if (!isRun)
        {
            isRun = true;
            try
            {
                // The request body is the JSON object {"act":"reward"}.
                var jo = new LitJson.JsonData();
                jo["act"] = "reward";
                var body = jo.ToJson();
                HttpClientHelper.Request("ConfirmGetFirstPayAward", "Package",
                    "firstRecharge",
                    responseData =>
                    {
                        dispatcher.Dispatch(FirstPayEvent.CMD_DECODE_CONFIRM_GET_FIRST_PAY_AWARD, responseData);
                        // Cleared only after the dispatch returns, so listeners handle this
                        // response before another confirm can start.
                        isRun = false;
                    },body);
            }
            catch (Exception e)
            {
                var exception_log = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":",
                    " request-game-cfg Err. Exception: ", exception_log);
                var response_data = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(FirstPayEvent.CMD_DECODE_CONFIRM_GET_FIRST_PAY_AWARD, response_data);
                isRun = false;
            }
        }
    }
};
// class FirstPayService
