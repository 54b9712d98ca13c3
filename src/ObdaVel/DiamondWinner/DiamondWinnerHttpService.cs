/*
 * Sends the diamond activity's HTTP requests and hands every reply back as an event on one
 * dispatcher instead of a return value. Each request method builds an optional JSON body whose
 * "act" field names the operation and passes the same two route arguments to
 * HttpClientHelper.Request under its own request name. The reply callback dispatches a fixed event
 * type per operation, so listeners pick replies apart by event rather than by call. Exceptions
 * thrown while building or sending a request are logged and, for every request but help, turned
 * into a REQUST_WRAPPER_EXCEPTION response on the same event the reply would have used.
 */
using System;
using Gaple;
using UnityEngine;
using ObdaVel.UI;
using ObdaVel.Http;
using ObdaVel.Pattern;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using strange.extensions.mediation.impl;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerHttpService : Singleton<DiamondWinnerHttpService>
    {
        /// <summary>
        /// Listeners register here by event type; a listener added after a reply has been
        /// dispatched does not receive it, so handlers should be in place before any request method
        /// is called.
        /// </summary>
        public EventDispatcher dispatcher = new EventDispatcher();

        public DiamondWinnerHttpService()
        {
        }

        //请求主界面所有数据
        public void RequestDiamondWinnerMainDatas(bool isRefresh = true)
        {
            try
            {
                // Sends no post body, unlike the other calls that send an "act" field. The event
                // data is an object[] holding the response and isRefresh.
                HttpClientHelper.Request("RequestDiamondWinnerMainDatas", "Activitycenter",
                    "diamond",
                    responseData =>
                    {
                        // The caller's isRefresh flag travels with the reply as param[1], because
                        // the callback has no other way to pass it on; with the default, param[1]
                        // is true.
                        object[] param = new object[] { responseData, isRefresh };
                        dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                            .EVENT_RETURN_MAIN_DATA_SERVICE, param);
                    });
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                // Building the response from an error code gives the listener a value to check in
                // place of a server reply.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                // The failure path dispatches a bare HttpResponseData, not the object[] the
                // success path sends, so the listener must handle both shapes.
                dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                    .EVENT_RETURN_MAIN_DATA_SERVICE, responseData);
            }
        }

        //请求所有用户奖励数据
        public void ReqestAllUserAwardDatas()
        {
            try
            {
                LitJson.JsonData proto = new LitJson.JsonData();
                // The "act" value selects the operation on the shared route; the other four
                // requests differ only in this value and in how the reply is packed.
                proto["act"] = "carousel";
                string httpPostData = proto.ToJson();
                HttpClientHelper.Request("ReqestAllUserAwardDatas", "Activitycenter",
                    "diamond",
                    responseData =>
                    {
                        // This reply goes out as the bare HttpResponseData, and so does its
                        // failure, so the listener sees one shape in both cases.
                        dispatcher.Dispatch(
                            DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                                .EVENT_RETURN_All_USER_AWARD_DATA_SERVICE, responseData);
                    }, httpPostData);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(
                    DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent.EVENT_RETURN_All_USER_AWARD_DATA_SERVICE,
                    responseData);
            }
        }

        //兑换请求
        public void RequestExchangeReward(ExchangeData itemData, DiamondMainItemType itemType)
        {
            try
            {
                LitJson.JsonData proto = new LitJson.JsonData();
                proto["act"] = "exchange";
                // rId goes out as a string. The item and its level go back with the reply so the
                // handler knows which good and which level the result belongs to.
                proto["rId"] = itemData.m_id.ToString();
                string httpPostData = proto.ToJson();
                HttpClientHelper.Request("RequestExchangeReward", "Activitycenter",
                    "diamond",
                    responseData =>
                    {
                        // Listeners read this array by position: response at 0, the exchanged item
                        // at 1, its level at 2; reordering it breaks the handler.
                        dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                            .EVENT_RETURN_EXCHANGE_REWARD_DATA_SERVICE,
                            new object[] { responseData, itemData, itemType });
                    }, httpPostData);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                // The failure path sends the same three-element array as success, so one handler
                // serves both.
                dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                    .EVENT_RETURN_EXCHANGE_REWARD_DATA_SERVICE, new object[] { responseData, itemData, itemType });
            }
        }

        //请求兑换记录
        public void RequestExchangeRewardRecord()
        {
            try
            {
                LitJson.JsonData proto = new LitJson.JsonData();
                // Asks for the exchange history; the reply goes out unwrapped, in the same shape
                // as the all-user award reply.
                proto["act"] = "getRecords";
                string httpPostData = proto.ToJson();
                HttpClientHelper.Request("RequestExchangeRewardRecord", "Activitycenter",
                    "diamond",
                    responseData =>
                    {
                        dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                            .EVENT_RETURN_EXCHANGE_REWARD_RECORD_DATA_SERVICE, responseData);
                    }, httpPostData);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                // The failure here uses the same event and the same bare shape as success, so the
                // listener only needs to check the response code.
                dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                    .EVENT_RETURN_EXCHANGE_REWARD_RECORD_DATA_SERVICE, responseData);
            }
        }

        //请求帮助信息
        public void RequestHelpDatas()
        {
            try
            {
                LitJson.JsonData proto = new LitJson.JsonData();
                proto["act"] = "help";
                string httpPostData = proto.ToJson();
                HttpClientHelper.Request("RequestHelpDatas", "Activitycenter",
                    "diamond",
                    responseData =>
                    {
                        // Like the records reply, help data is dispatched unwrapped, so a listener
                        // reads the response directly.
                        dispatcher.Dispatch(DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent
                            .EVENT_RETURN_HELP_DATA_SERVICE, responseData);
                    }, httpPostData);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                // No event is dispatched on this failure, so a listener waiting for help data gets
                // no reply.
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
            }
        }
    }
}
