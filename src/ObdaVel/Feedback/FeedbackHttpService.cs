/*
 * Issues the two feedback HTTP calls, a getfeedback query and a feedback post, through
 * HttpClientHelper, and maps each outcome onto one event on the injected dispatcher:
 * EVENT_RESPONSE_FEEDBACKDATA for the query and EVENT_RESPONSE_SEND_FEEDBACK for the post. Server
 * replies reach the private callbacks, which forward the response unchanged. An exception while
 * building or sending a request is logged and replaced by a PARSE_JSON_FAILED response on the same
 * event. Callers add their listener before calling, since that exception path dispatches before
 * the method returns.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using LitJson;
using Gaple;
using ObdaVel.Http;
using ObdaVel.Feedback;
using ObdaVel.Public;
using ObdaVel.Main;

namespace ObdaVel.Feedback
{
    /// <summary>
    /// Sends feedback HTTP requests and re-raises every result, including local exceptions turned
    /// into PARSE_JSON_FAILED, on its own dispatcher.
    /// </summary>
    public class FeedbackHttpService : IFeedbackHttpService, IHttpService
    {
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public void QueryFeedbackData(bool isQueryFeedbackData = false)
        {
            // The flag is turned into temp, but temp is never passed to the request.
            int temp = isQueryFeedbackData ? 1 : 0;
            try
            {
                // The query sends an empty body; only the action name and callback differ from the
                // post.
                HttpClientHelper.Request("QueryFeedbackData", "Feedback", "getfeedback",
                    new HttpResponseCallback(this.RequestCallback), string.Empty, true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " Query-FeedbackData Err. Exception: ", errMsg);
                // Listeners cannot tell a local exception from a real parse failure, since both
                // arrive with this code.
                HttpResponseData respData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, respData);
            }
        }

        private void RequestCallback(HttpResponseData responseDate)
        {
             dispatcher.Dispatch(FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, responseDate);
        }

        public void SendFeedbackData(FeedbackCenterData content, bool isSendFeedbackData = false)
        {
            int temp = isSendFeedbackData ? 1 : 0;

            try
            {
                // A null content throws on DateType and takes the exception path; DateType is sent
                // as its ToString text.
                JsonData body = new JsonData();
                // Only type and content are sent; the image field is always an empty string.
                body["type"] = content.DateType.ToString();
                body["content"] = content.Content;
                body["img"] = "";
                string bodyJson = body.ToJson();

                // Both requests pass QueryFeedbackData as the first argument.
                HttpClientHelper.Request("QueryFeedbackData", "Feedback", "feedback",
                    new HttpResponseCallback(this.SendCallback), bodyJson, true, string.Empty, null);
            }
            catch (Exception ex)
            {
                string errMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", " Send-FeedbackData Err. Exception: ", errMsg);
                HttpResponseData respData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(FeedbackEvent.EVENT_RESPONSE_SEND_FEEDBACK, respData);
            }
            
        }

        private void SendCallback(HttpResponseData responseDate)
        {
            dispatcher.Dispatch(FeedbackEvent.EVENT_RESPONSE_SEND_FEEDBACK, responseDate);
        }
    }
}
