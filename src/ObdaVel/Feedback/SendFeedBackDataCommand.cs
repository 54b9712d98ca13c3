/*
 * Command that sends one FeedbackCenterData taken from the event data. When the service replies,
 * it dispatches a result event carrying true for a successful response and false otherwise. It
 * stays retained between sending and the reply, and removes its listener on the first response.
 */
using Gaple;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using ObdaVel.Feedback;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Main;
using ObdaVel.Utils;
using UnityEngine;

namespace ObdaVel.Feedback
{
    public class SendFeedBackDataCommand : EventCommand
    {
        [Inject]
        public IFeedbackHttpService service { get; set; }

        public override void Execute()
        {
            Retain();
            service.dispatcher.AddListener(FeedbackEvent.EVENT_RESPONSE_SEND_FEEDBACK, onComplete);
            service.SendFeedbackData(evt.data as FeedbackCenterData, true);
        }

        private void onComplete(IEvent evt)
        {
            service.dispatcher.RemoveListener(FeedbackEvent.EVENT_RESPONSE_SEND_FEEDBACK, onComplete);
            HttpResponseData respData = evt.data as HttpResponseData;
            // A network failure ends the command without dispatching the result event.
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(respData))
            {
                Release();
                return;
            }
            bool b = arseFeedbackResponse(respData);
            dispatcher.Dispatch(FeedbackEvent.EVENT_SHOW_RESPONSE_SEND_FEEDBACK, b);
            Release();
        }

        /// <summary>
        /// Success means a non-null response whose flag is SUCCESS; the body is not read.
        /// </summary>
        private bool arseFeedbackResponse(HttpResponseData resp)
        {
            if (null == resp)
            {
                TFDebugLog.Error("[", GetType(), "]:", "response null");
                return false;
            }
            if (resp.flag != HttpRespCode.SUCCESS)
            {
                TFDebugLog.Error("[", GetType(), "]:", "ret failed");
                return false;
            }
            return true;
        }
    }
}
