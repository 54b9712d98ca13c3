/*
 * Turns HTTP responses for offline activities into model updates and global events. Init
 * subscribes three handlers on the OfflineActivitySevice singleton's dispatcher: activity data,
 * info submission and info lookup. Each handler first dispatches a hide-loading event, and stops
 * with no further event when the network check fails or the response is null. With a success flag
 * it then decodes the body into the matching model. The response event follows whether or not
 * decoding succeeded.
 */
using System;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Utils;

namespace ObdaVel.Lobby
{
    public class OfflineActivityMsgProxy : IOfflineActivityMsgProxy
    {
        /// <summary>
        /// Event keys on the service's dispatcher, one for each request whose completion this proxy
        /// handles.
        /// </summary>
        public enum OfflineActivityServiceEvent
        {
            Event_Request_OfflineActivitData_Service,
            Event_Request_Submit_OfflineActivityInfo_Service,
            Event_Request_CheckOut_OfflineActivityInfo_Service,
        }

        //-------------------------------------------------------------------------------------
        #region Strange.IoC

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IOfflineActivityModel m_offlineActivityModel { get; set; }

        [Inject]
        public IOfflineActivityInfoModel m_offlineActivityInfoModel { get; set; }

        #endregion//Strange.IoC
        //-------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------
        #region override MVContext Function
        public void Init()
        {
            // Only adds listeners; _UpdateListener(false) is the matching call for removing them.
            _UpdateListener(true);
        }

        #endregion//override MVContext Function
        //---------------------------------------------------------------------------------

        #region Help Function

        private void _UpdateListener(bool toAdd)
        {
            //forServer
            OfflineActivitySevice offlineActivitySevice = Singleton<OfflineActivitySevice>.Instance;
            offlineActivitySevice.dispatcher.UpdateListener(toAdd, OfflineActivityServiceEvent.Event_Request_OfflineActivitData_Service, _OnCompleteRequestOfflineActivitData);
            offlineActivitySevice.dispatcher.UpdateListener(toAdd, OfflineActivityServiceEvent.Event_Request_Submit_OfflineActivityInfo_Service, _OnCompleteRequestCommitOfflineActivityInfo);
            offlineActivitySevice.dispatcher.UpdateListener(toAdd, OfflineActivityServiceEvent.Event_Request_CheckOut_OfflineActivityInfo_Service, _OnCompleteRequestCheckOutOfflineActivityInfo);

        }

        //线下活动-------------
        public void _OnCompleteRequestOfflineActivitData(IEvent evt)
        {
            // Loading is hidden first, so the indicator closes even when a check below returns
            // early.
            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_OfflineActivity_Hide_Loading);

            var response = evt.data as HttpResponseData;
            // A network failure returns before the response event, so listeners waiting for it get
            // nothing.
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            // A non-success flag skips decoding but still reaches the response event, with the
            // models unchanged.
            if (response.flag == HttpRespCode.SUCCESS)
            {
                var rootObj = JsonMapper.ToObject(response.responseBody);
                if (rootObj == null)
                {
                    Gaple.TFDebugLog.Error("Please PHP Check Data !");
                    return;
                }

                OfflineActivityData offlineActivityData = new OfflineActivityData();

                // Both models change only on a successful decode. A body that isn't a JSON object
                // leaves the earlier data and submit state as they were.
                if (offlineActivityData.Decode(rootObj))
                {
                    m_offlineActivityModel.SetOfflineActivityData(offlineActivityData);

                    // The submit state mirrors the server's participation flag, so the info screen
                    // knows the user already signed up.
                    m_offlineActivityInfoModel.SetSubmitState(offlineActivityData.IsParticipated);
                }
            }

            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_OfflineActivity_Response);
        }

        public void _OnCompleteRequestCommitOfflineActivityInfo(IEvent evt)
        {
            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_OfflineActivity_Info_Hide_Loading);

            var response = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (response.flag == HttpRespCode.SUCCESS)
            {
                string strData = response.responseBody;
                // An empty body logs and returns before the response event.
                if (string.IsNullOrEmpty(strData))
                {
                    Gaple.TFDebugLog.Error("Please PHP Check Data !");
                    return;
                }

                //是否提交成功
                bool isSucceed = response.responseBody.Equals("1") ? true : false;

                // Any body other than "1" sets the state to false, even if it was true before.
                m_offlineActivityInfoModel.SetSubmitState(isSucceed);
            }

            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_Submit_OfflineActivityInfo_Response);
        }

        public void _OnCompleteRequestCheckOutOfflineActivityInfo(IEvent evt)
        {

            // Uses the same hide-loading event as the submit handler, so one indicator covers both
            // info requests.
            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_OfflineActivity_Info_Hide_Loading);

            var response = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }

            if (response.flag == HttpRespCode.SUCCESS)
            {
                var rootObj = JsonMapper.ToObject(response.responseBody);
                if (rootObj == null)
                {
                    Gaple.TFDebugLog.Error("Please PHP Check Data !");
                    return;
                }

                OfflineActivityInfoData offlineActivityInfoData = new OfflineActivityInfoData();

                if (offlineActivityInfoData.Decode(rootObj))
                {
                    // The model keeps the previous info when decoding fails.
                    m_offlineActivityInfoModel.SetOfflineActivityInfoData(offlineActivityInfoData);
                }
            }

            // Dispatched after success, decode failure and non-success flags alike. Only network
            // failure, a null response or a null root skips it.
            m_globalDispatcher.Dispatch(OfflineActivityEvent.Event_CheckOut_OfflineActivityInfo_Response);
        }

        #endregion//Help Function

    }

    //----------------------------------------------------------------------------------


}
