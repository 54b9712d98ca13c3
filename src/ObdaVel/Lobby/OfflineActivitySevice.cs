/*
 * Sends the three offline-activity HTTP requests through HttpClientHelper and reports each result
 * on this instance's own dispatcher as a service event carrying the HttpResponseData. The requests
 * are the activity list, a check-out of stored info and a fill-out submission. All three share the
 * same endpoint arguments and differ only in their JSON payload and the event they dispatch. Any
 * exception thrown while building or sending a request is logged and turned into a response with
 * code REQUST_WRAPPER_EXCEPTION. That response goes out on the same event as a normal reply, so
 * listeners handle failure and success on one path. The class is reached as a singleton.
 */
using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.Main;
using System;
using ObdaVel;
using Gaple;
using LitJson;
namespace ObdaVel.Lobby
{
    public class OfflineActivitySevice : Singleton<OfflineActivitySevice>
    {
        /// <summary>
        /// Results are announced only on this dispatcher, so anything waiting for them must
        /// subscribe to this instance's dispatcher.
        /// </summary>
        public strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher dispatcher = new strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher();


        public OfflineActivitySevice()
        {
        }
        public void RequestOfflineActivityDatas()
        {
            try
            {
                // No payload is passed here, unlike the other two requests, which add an "act"
                // field to select the operation.
                HttpClientHelper.Request("RequestUserGifts", "Activitycenter", "offline ", delegate (HttpResponseData responseData)
                {
                    dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_OfflineActivitData_Service, responseData);
                });
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
                // A fallback response is built so listeners are still notified once, with an error
                // code, when the request could not be issued.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_OfflineActivitData_Service, responseData);
            }
        }

        public void RequestOfflineActivityInfoDatas()
        {
            try
            {
                JsonData jsonData = new JsonData();
                // The resulting payload is {"act":"checkOut"}, which asks for the info already
                // stored for the user.
                jsonData["act"] = "checkOut";
                string playLoad = jsonData.ToJson();
                HttpClientHelper.Request("RequestUserGifts", "Activitycenter", "offline ", delegate (HttpResponseData responseData)
                {
                    dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_CheckOut_OfflineActivityInfo_Service, responseData);
                }, playLoad);
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_CheckOut_OfflineActivityInfo_Service, responseData);
            }
        }

        /// <summary>
        /// Builds a payload shaped like
        /// {"act":"fillOut","info":{"name":…,"tel":…,"city":…,"fb":…}}, where "city" takes the
        /// Address field. The nested object is attached before it is filled, which works because
        /// the reference is stored. A null argument throws inside the try block and ends up as a
        /// wrapper-exception response.
        /// </summary>
        public void RequestSubmitOfflineActivityInfo(OfflineActivityInfoData offlineActivityInfoData)
        {
            try
            {
                JsonData jsonData = new JsonData();
                jsonData["act"] = "fillOut";
                JsonData infoJsonData = new JsonData();
                jsonData["info"] = infoJsonData;
                infoJsonData["name"] = offlineActivityInfoData.UserName;
                infoJsonData["tel"] = offlineActivityInfoData.PhoneNO;
                infoJsonData["city"] = offlineActivityInfoData.Address;
                infoJsonData["fb"] = offlineActivityInfoData.FacebookAccount;
                string playLoad = jsonData.ToJson();
                HttpClientHelper.Request("RequestUserGifts", "Activitycenter", "offline ", delegate (HttpResponseData responseData)
                {
                    dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_Submit_OfflineActivityInfo_Service, responseData);
                }, playLoad);
            }
            catch (Exception ex)
            {
                TFDebugLog.Exception(ex);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(OfflineActivityMsgProxy.OfflineActivityServiceEvent.Event_Request_Submit_OfflineActivityInfo_Service, responseData);
            }
        }
    }
}
