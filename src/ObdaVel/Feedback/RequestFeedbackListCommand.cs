/*
 * Command that fetches the feedback list. It stays retained while it waits for the HTTP service's
 * response event. It then decodes the JSON array into records, gives them to the model, records
 * whether the chat message count changed, and dispatches events that update the red point and the
 * feedback display. The model's init flag is set as soon as the request is sent.
 */
using Gaple;
using LitJson;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using System.Collections.Generic;
using ObdaVel.Feedback;
using ObdaVel.Http;
using ObdaVel.Main;
using ObdaVel.Utils;
using UnityEngine;

namespace ObdaVel.Feedback
{
    public class RequestFeedbackListCommand : EventCommand
    {
        [Inject]
        public IFeedbackHttpService service { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }


        public override void Execute()
        {
            // Retain keeps the command alive until the asynchronous reply arrives; each path
            // through onComplete calls Release exactly once.
            Retain();
            service.dispatcher.AddListener(FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, onComplete);
            service.QueryFeedbackData(true);
            m_model.SetisInit(true);
        }

        private void onComplete(IEvent evt)
        {
            // The listener is removed first so this command handles only one response.
            service.dispatcher.RemoveListener(FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, onComplete);
            HttpResponseData respData = evt.data as HttpResponseData;
            // On a network failure nothing is parsed and no display events are sent.
            if(HttpTipsHelper.ChekHttpRespNetworkFailed(respData))
            {
                Release();
                return;
            }

            parseFeedbackData(respData);
            Release();
        }

        /// <summary>
        /// Returns 0 after updating the model, or -1 for a null or unsuccessful response.
        /// </summary>
        private int parseFeedbackData(HttpResponseData resp) {
            if (null == resp)
            {
                TFDebugLog.Error("[", GetType(), "]:", "response null");
                return -1;
            }
            if (resp.flag != HttpRespCode.SUCCESS)
            {
                TFDebugLog.Error("[", GetType(), "]:", "ret failed");
                return -1;
            }

            // The body must be a JSON array; entries that fail Decode are skipped.
            JsonData jsonData = JsonMapper.ToObject(resp.responseBody);
            List<FeedbackCenterData> arr_Data = new List<FeedbackCenterData>();
            for (int i = 0; i < jsonData.Count; ++i)
            {
                var feedbackData = new FeedbackCenterData();
                if (feedbackData.Decode(jsonData[i]))
                {
                    arr_Data.Add(feedbackData);
                }
            }

            // Change is judged only by the number of chat entries. For example, 3 before and 3
            // after counts as unchanged even if the text differs.
            int oldCount = m_model.GetFeedbackContentInTimeOrderListCount();
            m_model.SetFeedBackData(arr_Data);
            int newCount = m_model.GetFeedbackContentInTimeOrderListCount();
            if (oldCount != newCount)
            {
                m_model.SetIsDataChange(true);
            }
            else
            {
                m_model.SetIsDataChange(false);
            }
            
            dispatcher.Dispatch(FeedbackEvent.EVENT_SHOW_REDPOINTFEEDBACK);
            dispatcher.Dispatch(FeedbackEvent.EVENT_SHOW_FEEDBACKDATA);

            return 0;
        }
    }
}
