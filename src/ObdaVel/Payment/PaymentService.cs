/*
 * Sends the store's payment HTTP requests and reports each reply as an event on its own
 * EventDispatcher, which also serves as the IHttpService dispatcher. Each Request method builds a
 * JSON parameter string where needed and calls HttpClientHelper.PaymentRequest with an action
 * name, a method name and a module. It then dispatches the HttpResponseData from the callback. If
 * building or sending the request throws, the error is logged and a NETWORK_TIMEOUT response is
 * dispatched on the same event right away. The pre-order request also hands the reply to a
 * callback the caller supplies.
 */
using System;
using System.Collections.Generic;

using ObdaVel.Pattern;
using ObdaVel.Http;
using ObdaVel.Public;
using ObdaVel.Json;
using Gaple;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using LitJson;

/// <summary>
/// Reads a value from an order dictionary by key; RequestPreOrderInfo uses it to turn missing keys
/// into empty text.
/// </summary>
public delegate string GetValFromDic(Dictionary<string, string> order, string key);

namespace ObdaVel.Payment
{
    public class PaymentService : Singleton<PaymentService>, IPaymentService, IHttpService
    {
        public EventDispatcher dispatcher = new EventDispatcher();
        /// <summary>
        /// The getter exposes the public dispatcher field and the setter discards any value, so the
        /// dispatcher can't be replaced through IHttpService.
        /// </summary>
        IEventDispatcher IHttpService.dispatcher
        {
            get { return dispatcher; }
            set { }
        }

        [Inject]
        public IPaymentModel m_model { get; set; }

        #region Request Http

        /// <summary>
        /// 请求商家土的信息
        /// </summary>
        public void RequestChannelList(bool bRefresh = true)
        {
            try
            {
                ObdaVel.Http.HttpClientHelper.PaymentRequest(
                    "get-channel-list",
                    "getOldChannelList",
                    "goods",
                    (HttpResponseData responseData) =>
                {
                    // On success the payload is an object array of the response and the bRefresh
                    // flag. The catch path below dispatches a bare HttpResponseData on the same
                    // event, so listeners must accept both shapes.
                    object[] param = new object[]{responseData, bRefresh};
                    dispatcher.Dispatch(StoreHttpEvent.Event_Request_Merchant_List, param);
                });
            }
            catch (Exception ex)
            {
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

                TFDebugLog.Error("[", GetType(), "]", ":", " request-channel-list Err. Exception: ", msg);

                HttpResponseData responseData = new HttpResponseData(HttpRespCode.NETWORK_TIMEOUT);
                dispatcher.Dispatch(StoreHttpEvent.Event_Request_Merchant_List, responseData);
            }
        }

        /// <summary>
        /// 请求道具的信息
        /// </summary>
        // 通过商家类型请求道具
        public void RequestGoodsList(bool bRefresh = true)
        {
            try
            {
                JsonData jsonData = new JsonData();
                // Fixed filter values sent with every goods request. The bRefresh flag is not
                // sent; it only travels back in the dispatched payload.
                jsonData["by_channel"] = -1;
                jsonData["by_merchant"] = 0;
                string jsonReqParam = jsonData.ToJson();

                ObdaVel.Http.HttpClientHelper.PaymentRequest(
                    "get-OldChip-shop-list",
                    "getOldChipsShopList",
                    "goods",
                    (HttpResponseData responseData) =>
                    {
                        object[] param = new object[] { responseData, bRefresh };
                        dispatcher.Dispatch(StoreHttpEvent.Event_Request_Goods_List, param);
                    }, jsonReqParam);
            }
            catch (Exception ex)
            {
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

                TFDebugLog.Error("[", GetType(), "]", ":", " request-goods-list Err. Exception: ", msg);

                HttpResponseData responseData = new HttpResponseData(HttpRespCode.NETWORK_TIMEOUT);
                dispatcher.Dispatch(StoreHttpEvent.Event_Request_Goods_List, responseData);
            }
        }
        /// <summary>
        /// 请求历史订单信息
        /// </summary>
        public void RequestHistoryList()
        {
            try
            {
                JsonData jsonData = new JsonData();
                // The user id comes from the global user info and is cast to int here, while
                // RequestPreOrderInfo casts it to long. start is always 0.
                jsonData["user_id"] = (int)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                jsonData["start"] = 0;
                string jsonReqParam = jsonData.ToJson();

                ObdaVel.Http.HttpClientHelper.PaymentRequest(
                "get-shop-history-list",
                "getOrderInfoByUserIdNew",
                "order", responseData =>
                {
                    // Unlike the channel and goods requests, the history event carries the bare
                    // response with no refresh flag.
                    dispatcher.Dispatch(StoreHttpEvent.Event_Request_History_List, responseData);
                }, jsonReqParam);
            }
            catch (Exception ex)
            {
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

                TFDebugLog.Error("[", GetType(), "]", ":", " request-goods-list Err. Exception: ", msg);

                HttpResponseData responseData = new HttpResponseData(HttpRespCode.NETWORK_TIMEOUT);
                dispatcher.Dispatch(StoreHttpEvent.Event_Request_History_List, responseData);
            }
        }
        /// <summary>
        /// 创建一个订单信息
        /// </summary>
        /// <param name="orderInfo">Order info.</param>
        /// <param name="callback">Callback.</param>
        public void RequestPreOrderInfo(Dictionary<string, string> orderInfo, HttpResponseCallback callback)
        {
            // Missing keys give empty text, so each listed field is always present in the request
            // body, as an empty string when orderInfo lacks it.
            GetValFromDic GetVal = (order, key) =>
            {
                string value = string.Empty;
                if (order.ContainsKey(key))
                    value = order[key];

                return value;
            };

            try
            {
                // A null orderInfo makes GetVal throw inside this try, which lands in the catch
                // below.
                JsonData jsonData = new JsonData();
                jsonData["user_id"] = (long)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;


                string productId = GetVal(orderInfo, "product_id");
                jsonData["product_id"] = productId;

                string productPrice = GetVal(orderInfo, "product_price");
                jsonData["product_price"] = productPrice;

                string productType = GetVal(orderInfo, "product_type");
                jsonData["product_type"] = productType;

                string buyDiscount = GetVal(orderInfo,"buy_discount");
                jsonData["buy_discount"] = buyDiscount;

                string channelId = GetVal(orderInfo, "by_channel");
                jsonData["by_channel"] = channelId;

                string merchantId = GetVal(orderInfo, "by_merchant");
                jsonData["by_merchant"] = merchantId;

                // source is the only optional field: it is added only when orderInfo has the key,
                // so an absent source is left out of the body rather than sent empty.
                if (orderInfo.ContainsKey("source"))
                {
                    string source = GetVal(orderInfo, "source");
                    jsonData["source"] = source;
                }
                
                string packageId = GetVal(orderInfo, "package_id");
                jsonData["package_id"] = packageId;

                string jsonReqParam = jsonData.ToJson();

                ObdaVel.Http.HttpClientHelper.PaymentRequest(
                "request-preOrder-info",
                "insertOldPreOrder",
                "order",
                    (HttpResponseData responseData) =>
                {
                    // The caller's callback runs first and the event is dispatched after, so event
                    // listeners see the response after the callback has handled it.
                    if (callback != null)
                        callback(responseData);

                    dispatcher.Dispatch(PaymentServiceEvent.EVENT_PREORDER_INFO_RESPONSE, responseData);
                }, jsonReqParam);
            }
            catch (Exception ex)
            {
                // On this path the callback is not called; only the event carries the
                // NETWORK_TIMEOUT response. Code that waits only on the callback gets no reply
                // when sending fails.
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";

                TFDebugLog.Error("[", GetType(), "]", ":", " request-preorder-info Err. Exception: ", msg);

                HttpResponseData responseData = new HttpResponseData(HttpRespCode.NETWORK_TIMEOUT);
                dispatcher.Dispatch(PaymentServiceEvent.EVENT_PREORDER_INFO_RESPONSE, responseData);

            }
        }
        #endregion
    }


}
