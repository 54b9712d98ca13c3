/*
 * Parses the three gift store HTTP responses and pushes the results into the models and views.
 * Init subscribes to the GiftStoreHttpService dispatcher. The list response fills the store gifts
 * and tab names. The discount response annotates those gifts. The buy response checks the
 * purchased gift, shows a tip and, depending on the entry status and buy type, updates the user's
 * gifts. Each result is announced on the context dispatcher.
 */
using Gaple;
using UnityEngine;
using System.Collections.Generic;
using System;

using ObdaVel.Http;
using ObdaVel.Json;
using LitJson;
using ObdaVel.Utils;
using ObdaVel.BagSystem;
using ObdaVel.Pattern;
using ObdaVel.Main;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// 网络消息处理
    /// </summary>
    public class GiftStoreNetMsgProxy : IGiftStoreNetMsgProxy
    {
        /// <summary>
        /// Used to turn a purchase length into m_last_time by multiplying it by 24 and then by 60.
        /// </summary>
        private int DAY_HOURS = 24;
        private int HOURC_MINS = 60;
        public GiftStoreNetMsgProxy()
        {

        }

        #region Models

        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }

        [Inject]
        public IUserGiftsModel m_userGiftsModel { get; set; }

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        #endregion

        public void Init()
        {
            // Listeners are added on the service singleton, which outlives this proxy.
            // _updateListener(false) is the matching removal.
            _updateListener(true);
        }
        
        private void _updateListener(bool toAdd)
        {
            var gCmdMsgHandler = GiftStoreHttpService.Instance;
            //gift store Http Msg receive
            gCmdMsgHandler.dispatcher.UpdateListener(toAdd, GiftStoreEvent.CMD_Request_Gift_Store_List, _onParseGiftStoreList);
            //gift discount message
            gCmdMsgHandler.dispatcher.UpdateListener(toAdd, GiftStoreEvent.CMD_Request_Gifts_Discount, _onParseGiftDiscountMsg);
            //buy gift
            gCmdMsgHandler.dispatcher.UpdateListener(toAdd, GiftStoreEvent.CMD_Request_Buy_Gift, _onParseBuyGiftInfo);
        }
        
        /// <summary>
        /// gift_store system List
        /// </summary>
        /// <param name="evt"></param>
        private void _onParseGiftStoreList(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            HttpResponseData requestData = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(requestData))
                return;
            if (requestData == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }

            // Only a SUCCESS flag is parsed; any other flag returns without touching the model or
            // raising an event.
            if (requestData.flag == HttpRespCode.SUCCESS)
            {
                List<GiftBaseInfo> items = new List<GiftBaseInfo>();

                JsonData jsonData = JsonMapper.ToObject(requestData.responseBody);

                if (jsonData == null) return;
                string keyName = "column_order";
                // 标签名
                List<JsonData> arrTabOrder = JsonHelper.GetListFromObj(jsonData, keyName, null);
                if (arrTabOrder != null)
                {
                    List<string> arrNames = new List<string>();

                    for (int i = 0; i < arrTabOrder.Count; i++)
                    {
                        JsonData tabOrder = arrTabOrder[i];
                        if (tabOrder != null)
                        {
                            string strTemp = tabOrder.ToString();
                            arrNames.Add(strTemp);
                        }
                    }
                    m_giftStoreModel.SetListGiftTabNames(arrNames);
                }

                keyName = "list";
                List<JsonData> arrList = JsonHelper.GetListFromObj(jsonData, keyName, null);
                // A missing "list" still leads to SetGiftStoreListDatas with an empty list, which
                // replaces the previous gifts. Items whose Decode fails are dropped.
                for (int i = 0; arrList != null && i < arrList.Count; ++i)
                {
                    GiftBaseInfo item = new GiftBaseInfo();
                    if (item.Decode(arrList[i]))
                    {
                        item.m_gift_model = 1;
                        items.Add(item);
                    }
                }

                // 设置数据
                m_giftStoreModel.SetGiftStoreListDatas(items);
                // Views are refreshed only after both the tab names and the gift list are in the
                // model.
                m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Refresh_Gift_Store_View);
            }
        }

        /// <summary>
        /// gift discount msg
        /// </summary>
        /// <param name="evt"></param>
        private void _onParseGiftDiscountMsg(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            HttpResponseData requestData = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(requestData))
                return;
            if (requestData == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }
            // Discounts are applied to the gifts already in the model, so a discount response
            // handled before the store list response changes nothing.
            if (requestData.flag == HttpRespCode.SUCCESS)
            {
                JsonData jsonData = JsonMapper.ToObject(requestData.responseBody);
                if (jsonData == null || jsonData.IsObject == false)
                    return;
                GiftDiscountData sysData = new GiftDiscountData();
                if (sysData.Decode(jsonData))
                {
                    m_giftStoreModel.SetGiftStoreDiscount(sysData);
                }
                // Dispatched even if Decode returns false, so listeners should read the model
                // rather than assume new data.
                m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Refresh_Discount_Msg);
            }
        }

        private void _onParseBuyGiftInfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // 解析指令
            object[] data = evt.data as object[];
            // Only the four-element payload packed by RequestBuyGift is handled; anything else is
            // ignored silently.
            if (data == null || data.Length < 4)
            {
                return;
            }

            HttpResponseData requestData = data[0] as HttpResponseData;
            GiftBaseInfo giftData = data[1] as GiftBaseInfo;
            GiftBuyType buyType = (GiftBuyType)data[2];
            int giftTime = (int)data[3];

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(requestData))
                return;
            if (requestData == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }
            if (requestData.flag == HttpRespCode.SUCCESS)
            {
                // An empty body counts as a failed purchase even though the HTTP flag is SUCCESS.
                if (String.IsNullOrEmpty(requestData.responseBody))
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_buy_failed"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
                    return;
                }
                // A body that does not end in "}" or "]" is treated as a plain-text message and
                // shown to the user as it is.
                if (!requestData.responseBody.EndsWith("}") && !requestData.responseBody.EndsWith("]"))
                {
                    TipsHelper.Instance.ShowTips(requestData.responseBody, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
                    return;
                }
                GiftBaseInfo gData = new GiftBaseInfo();
                bool flag = gData.Decode(requestData.responseBody);
                if(flag)
                {
                    // The returned gift must be the one requested. A mismatch is logged and ends
                    // handling without any tip to the user.
                    if(gData.m_gift_id != giftData.m_gift_id)
                    {
                        Gaple.TFDebugLog.Error("_onParseBuyGiftInfo| gift_id is error !");
                        return;
                    }

                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_buy_success"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);               
                    // Only Entry_OtherPlayer_Table acts here. It closes the store and passes the
                    // buy type and the requested gift, not the decoded one, to the finished
                    // handler.
                    switch (m_giftStoreModel.GetGiftStoreEntry())
                    {
                        case EntryGiftStoreStatus.Entry_StoreSystem:
                            // 什么都不做
                            break;
                        case EntryGiftStoreStatus.Entry_MySelf_Lobby:
                            break;
                        case EntryGiftStoreStatus.Entry_MySelf_Table:
                            break;
                        case EntryGiftStoreStatus.Entry_OtherPlayer_Table:
                            {
                                // 关闭商城
                                m_globalDispatcher.Dispatch(ObdaVel.Payment.StoreEvent.CMD_Exit_Store_View);
                                object[] eParam = new object[] { buyType, giftData };
                                // 其它玩家送礼完成处理
                                m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Buy_Gift_Finshed_Handle, eParam);
                            }
                            break;
                    }
                    // 以下是自己购买礼物才执行的内容
                    if (buyType == GiftBuyType.Buy_Table_Self)
                    {
                        m_userGiftsModel.ResetAllShowed();
                        gData.m_is_using = true;
                        // A time of -1 is kept as it is. Any other value is multiplied by 24 and
                        // by 60, so 7 becomes 10080.
                        gData.m_last_time = giftTime == -1 ? giftTime : giftTime * DAY_HOURS * HOURC_MINS;
                        m_userGiftsModel.AddGiftData(gData);
                        // The gift views are refreshed after the model is updated, in this order.
                        m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Refresh_My_Gift_View);
                        m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Show_Gift_Finish_Handle, gData);
                        m_globalDispatcher.Dispatch(GiftStoreEvent.Event_Refresh_Gift_Store_Right_View);
                    }
                }
                else
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_buy_failed"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
                }
            }
        }
    }

}
