/*
 * Singleton that sends the bag's gift HTTP requests, to list, show or hide, and sell gifts, and
 * reports each result on its own dispatcher. Each request builds a JSON body with an act field,
 * sends it through HttpClientHelper, and dispatches the response in the reply callback under an
 * event specific to that request. If building or sending throws, the exception is logged and a
 * PARSE_JSON_FAILED response is dispatched under the same event, so listeners get that event on
 * failure too.
 */
using System;
using UnityEngine;
using ObdaVel.Http;
using LitJson;

using strange.extensions.dispatcher.eventdispatcher.impl;

namespace ObdaVel.Lobby
{
    public class BagSystemHttpService : ObdaVel.Pattern.Singleton<BagSystemHttpService>
    {
        /// <summary>
        /// Listeners subscribe here for the three reply events; it belongs to the singleton, apart
        /// from any view's injected dispatchers.
        /// </summary>
        public EventDispatcher dispatcher = new EventDispatcher();

        /// <summary>
        /// player_id is sent as a number, unlike the string ids in the other two requests.
        /// </summary>
        public void RequestGiftsDatas(uint uid)
        {
            try
            {
                JsonData param = new JsonData();
                param["act"] = "userGifts";
                param["player_id"] = (long)uid;

                string jsondataStr = param.ToJson();
                HttpClientHelper.Request("RequestUserGifts", "Gift", "gift ", (HttpResponseData responseData) =>
                {
                    dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_GIFTS_DATA_SERVICE, responseData);
                }, jsondataStr, true);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_GIFTS_DATA_SERVICE, responseData);
            }
        }

        //////////////////////////////////////////////////////////
        public void RequestShowGift(uint userId, int giftId, int rowId, int isShow)
        {
            try
            {
                JsonData param = new JsonData();
                param["act"] = "show";
                param["user_id"] = userId.ToString();
                param["gift_id"] = giftId.ToString();
                param["is_show"] = isShow.ToString();
                string jsondataStr = param.ToJson();

                HttpClientHelper.Request("RequestShowGift", "Gift", "gift", (HttpResponseData responseData) =>
                {
                    // Tags the reply as giftId&isShow, e.g. gift 12 put on gives 12&1, so the
                    // listener knows which gift and direction it answers.
                    responseData.respParamData = giftId + "&" + isShow;
                    dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_SHOW_GIFT_SERVICE, responseData);
                }, jsondataStr, true);

            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_SHOW_GIFT_SERVICE, responseData);
            }
        }

        //////////////////////////////////////////////////////////
        public void ReqestSaleGift(int giftId, int num)
        {
            try
            {
                JsonData param = new JsonData();
                param["act"] = "sale";
                param["gift_id"] = giftId.ToString();
                param["num"] = num.ToString();
                string jsondataStr = param.ToJson();
                HttpClientHelper.Request("RequestSaleGift", "Gift", "gift", (HttpResponseData responseData) =>
                {
                    // Here the separator is a slash, e.g. 12/3 for selling 3 of gift 12; listeners
                    // must split on the matching character.
                    responseData.respParamData = giftId + "/" + num;
                    dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_SALE_GIFT_SERVICE, responseData);
                }, jsondataStr, true);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
                HttpResponseData responseData = new HttpResponseData(HttpRespCode.PARSE_JSON_FAILED);
                dispatcher.Dispatch(BagSystemNetMsgProxy.BagSystemServiceEvent.EVENT_RETURN_SALE_GIFT_SERVICE, responseData);
            }
        }
    }
}
