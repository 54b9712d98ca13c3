/*
 * Requests bankruptcy discount info from the payment backend and reports the result through its
 * own dispatcher. The success callback and the exception path both dispatch the same reply event
 * carrying {response, bShowPanel}, so listeners handle a single event and tell a failure apart by
 * the response code.
 */
namespace ObdaVel.Main
{
    using System;
    using Gaple;
    using Http;
    using LitJson;
    using strange.extensions.dispatcher.eventdispatcher.impl;

    public class BankruptDiscountHttpService : ObdaVel.Pattern.Singleton<BankruptDiscountHttpService>
    {
        public EventDispatcher dispatcher = new EventDispatcher();

        public void RequestBankruptDiscountData(bool bShowPanel = false, ulong blind = 0)
        {
            try
            {
                // The blind is sent as a JSON body, so a blind of 500 becomes {"blind":500}.
                JsonData blindData = new JsonData() { ["blind"] = blind };
                string msgBody = JsonMapper.ToJson(blindData);
                HttpClientHelper.PaymentRequest("GetBankruptDiscountInfo", "bankrupt", "bankrupt", (responseData) =>
                {
                    dispatcher.Dispatch(BankruptDiscountProxy.BankruptDiscountHttpServiceEvent.EVENT_REQUEST_BANKRUPT_DISCOUNT_INFO_REP, new object[]{responseData,bShowPanel});
                }, msgBody, true, string.Empty);
            }
            catch (Exception e)
            {
                // Falls back to fixed text so the log line is built even without an exception
                // message.
                string msg = (e.Message != null) ? e.Message : "empty exception msg";
                TFDebugLog.Error(new object[] { "[", GetType(), "]", ":", " request-game-cfg Err. Exception: ", msg });
                // A synthetic response with the wrapper-exception code lets listeners get a reply
                // even when sending the request throws.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(BankruptDiscountProxy.BankruptDiscountHttpServiceEvent.EVENT_REQUEST_BANKRUPT_DISCOUNT_INFO_REP, new object[] { responseData, bShowPanel });
            }
        }
    }
}
