/*
 * Singleton that sends key-verification requests one at a time and reports each result on its
 * public dispatcher, which CDKeyMediator subscribes to. Whether the call succeeds or throws while
 * building the request, listeners receive exactly one EVENT_RETURN_CDKEY_VERIFICATION_SERVICE
 * event.
 */
using strange.extensions.dispatcher.eventdispatcher.impl;
using ObdaVel.Http;
using ObdaVel.Lobby;

namespace ObdaVel.Lobby
{
    public class CDKeyService : ObdaVel.Pattern.Singleton<CDKeyService>
    {
        public EventDispatcher dispatcher = new EventDispatcher();

        /// <summary>
        /// True from the moment a request starts until its callback or the catch block clears it.
        /// </summary>
        private bool m_bIsRequesting = false;

        public CDKeyService()
        {

        }

        public void RequestCDKeyVerification(string cKey)
        {
            // While a request is in flight, further calls return without dispatching anything.
            if (m_bIsRequesting)
            {
                return;
            }

            m_bIsRequesting = true;
            try
            {
                LitJson.JsonData contentData = new LitJson.JsonData();
                // The request body is a JSON object with a single cdKey field that holds the key
                // exactly as typed.
                contentData["cdKey"] = cKey;
                string request = contentData.ToJson();

                HttpClientHelper.Request("RequestCDKey", "Cdkeys", "getReward", (HttpResponseData responseData) => {
                    dispatcher.Dispatch(CDKeyMediator.CDKeyServiceEvent.EVENT_RETURN_CDKEY_VERIFICATION_SERVICE, responseData);
                    // The flag is cleared after the dispatch, so a new request made from inside a
                    // listener is still ignored.
                    m_bIsRequesting = false;
                }, request, true);
            }
            catch (System.Exception e)
            {
                string strError = (null != e.Message) ? e.Message : "empty exception msg";
                Gaple.TFDebugLog.Error("[", GetType(), "]", ":", "RequestVerificationCDKey Err. Exception: ", strError);

                // A failure building the request is still reported as a REQUST_WRAPPER_EXCEPTION
                // response, so listeners hide their loading state.
                HttpResponseData tmpResp = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(CDKeyMediator.CDKeyServiceEvent.EVENT_RETURN_CDKEY_VERIFICATION_SERVICE, tmpResp);
                m_bIsRequesting = false;
            }
        }
        
    }
}
