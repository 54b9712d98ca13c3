/*
 * Sends the gift store's HTTP requests and hands each response to listeners through its own event
 * dispatcher. There are three requests: the store list, the discount and tab configuration, and a
 * gift purchase. GiftStoreNetMsgProxy registers on this dispatcher and parses the results. A
 * request that throws while it is being built or sent dispatches the same event with a
 * REQUST_WRAPPER_EXCEPTION response.
 */
using Gaple;
using UnityEngine;
using LitJson;
using ObdaVel.Http;
using ObdaVel.Pattern;
using ObdaVel.Public;
using System.Collections.Generic;
using ObdaVel.BagSystem;
using ObdaVel.GameCfg;
using ObdaVel.Main;
using System;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// HTTP Request And Response
    /// GiftStore Http Message
    /// </summary>
    public class GiftStoreHttpService : Singleton<GiftStoreHttpService>
    {
        /// <summary>
        /// This instance-owned dispatcher is separate from the context dispatcher. Listeners must
        /// register here, through the singleton Instance, to receive responses.
        /// </summary>
        public strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher dispatcher = new strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher();

        public GiftStoreHttpService() 
        {
        }

        /// <summary>
        /// 请求礼物商店列表
        /// </summary>
        public void RequestGiftStoreList()
        {
            try
            {
                JsonData obj = new JsonData();
                // The user id is cast to long before it is stored in the JsonData body.
                obj["user_id"] = (long)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                obj["language_v"] = Singleton<MainConfig>.Instance.m_languageV;
                obj["by_channel"] = Singleton<MainConfig>.Instance.m_channelV;
                string json = obj.ToJson();

                HttpClientHelper.Request("giftstore", "Gift", "gift", (HttpResponseData responseData) =>
                {
                    dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Gift_Store_List, responseData);
                }, json, true, string.Empty, null);
            }
            catch (Exception e)
            {
                // Failures are reported through the same event with REQUST_WRAPPER_EXCEPTION, so
                // listeners need no separate error path.
                TFDebugLog.Exception(e);
                var responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Gift_Store_List, responseData);
            }
        }
        /// <summary>
        /// 请求礼物折扣标签信息
        /// </summary>
        public void RequestGiftStoreCfgMsg()
        {
            try
            {
                // This request sends an empty body, unlike the other two requests, which send
                // JSON.
                HttpClientHelper.Request("giftdiscount", "Gift", "getgiftsdiscount", (HttpResponseData responseData) =>
                {
                    dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Gifts_Discount, responseData);
                }, string.Empty, true, string.Empty, null);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                var responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Gifts_Discount, responseData);
            }
        }

        /// <summary>
        /// Every recipient id and the gift id are sent as strings, and timeLen is sent unchanged as
        /// "ttl".
        /// </summary>
        public void RequestBuyGift(List<uint> arrUsreId, GiftBaseInfo data, int timeLen, GiftBuyType buyType)
        {
            try
            {
                JsonData obj = new JsonData();
                obj["act"] = "buy";
                obj["player_id_arr"] = new JsonData();
                for (int i = 0; i < arrUsreId.Count; i++)
                {
                    obj["player_id_arr"].Add(arrUsreId[i].ToString());
                }
                obj["gift_id"] = data.m_gift_id.ToString();
                obj["ttl"] = timeLen;
                string json = obj.ToJson();

                HttpClientHelper.Request("buygift", "Gift", "gift", (HttpResponseData responseData) =>
                {
                    // The buy response is packed with the requested gift, buy type and time
                    // length, in this order. The handler reads them back by index 0 to 3 to check
                    // and apply the purchase.
                    object[] eventParam = new object[] { responseData, data, buyType, timeLen };
                    dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Buy_Gift, eventParam);
                }, json, true, string.Empty, null);
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
                var responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
                dispatcher.Dispatch(GiftStoreEvent.CMD_Request_Buy_Gift, responseData);
            }
        }
    }

}
