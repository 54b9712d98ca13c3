/*
 * Once Init has run, it listens for the payment service's merchant, goods and history list
 * responses and for cross-context open-store and level-up events. Each list handler stops on a
 * network failure, parses the body as a JSON array and decodes each element into a data object. It
 * writes the results into the payment model, then dispatches refresh or discount events on the
 * cross-context dispatcher. Goods responses also recompute per-merchant and maximum discounts. A
 * level-up to the pay-level limit starts the first merchant and goods requests.
 */
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using Gaple;
using ObdaVel;
using ObdaVel.GameCfg;
using ObdaVel.Http;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Payment;
using ObdaVel.Public;
using ObdaVel.Utils;
using UnityEngine;

/// <summary>
/// Turns store HTTP responses into model data and view-refresh events, and opens the store view on
/// request.
/// </summary>
public class StoreNetMsgProxy : IStoreNetMsgProxy {
    [Inject]
    public IPaymentModel m_model { get; set; }

    [Inject]
    public IPaymentService m_payService { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IBankrupDiscountModel m_bankruptModel { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext context { get; set; }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossdispatcher { get; set; }

    /// <summary>
    /// No handler below runs until Init is called, so it must follow injection of m_payService and
    /// m_crossdispatcher.
    /// </summary>
    public void Init() {
        _UpdateListener(true);
    }

    /// <summary>
    /// A toAdd of true registers all five handlers and false removes the same five.
    /// </summary>
    private void _UpdateListener(Boolean toAdd) {
        m_payService.dispatcher.UpdateListener(toAdd, StoreHttpEvent.Event_Request_Merchant_List, _OnChannelResponse);
        m_payService.dispatcher.UpdateListener(toAdd, StoreHttpEvent.Event_Request_Goods_List, _OnGoodsResponse);
        m_payService.dispatcher.UpdateListener(toAdd, StoreHttpEvent.Event_Request_History_List, _OnHistoryResponse);
        m_crossdispatcher.UpdateListener(toAdd, StoreEvent.CMD_Open_Store_View_Event, _OpenView);
        m_crossdispatcher.UpdateListener(toAdd, MainEvent.EVENT_UPDATE_UPGRADE_INFO, _LevelUp);
    }

    private void _LevelUp(IEvent evt) {
        // The event data is the new level as an Int32.
        Int32 level = (Int32)evt.data;
        // Example with a limit of 5: level 4 returns here, level 5 requests both lists, and level
        // 6 only sets the unlock flag.
        Int32 lvlLimit = GameCfgMgr.GetInstance().GetPayLevelLimit();
        if(level < lvlLimit) {
            return;
        }

        // Reaching exactly the pay-level limit loads the store lists for the first time; higher
        // levels only set the unlock flag.
        if(level == lvlLimit) {
            m_payService.RequestChannelList();
            m_payService.RequestGoodsList();

            // Bankrupt discount data is requested only while the model's current out time is
            // positive.
            if(m_bankruptModel.GetCurOutTime() > 0) {
                Singleton<BankruptDiscountHttpService>.Instance.RequestBankruptDiscountData(false, 0);
            }
        } else {
            m_model.SetUnlockLimit(true);
        }
    }

    /// <summary>
    /// This takes no IEvent, and any exception from OpenView is logged and goes no further.
    /// </summary>
    private void _OpenView() {
        try {
            if(m_manager != null) {
                m_manager.OpenView(PoolViewType.Store_View);
            }
        } catch(Exception ex) {
            TFDebugLog.Exception(ex);
        }
    }

    private void _OnHistoryResponse(IEvent evt) {
        // Here evt.data is the response itself, while the goods and channel handlers get an object
        // array that wraps it.
        HttpResponseData body = evt.data as HttpResponseData;
        // On network failure the history in the model is left as it was.
        if(HttpTipsHelper.ChekHttpRespNetworkFailed(body)) {
            return;
        }

        List<PayHistoryData> historyList = new List<PayHistoryData>();
        // A non-success flag stores an empty history list, but malformed JSON leaves the old list
        // in place.
        if(body.flag == HttpRespCode.SUCCESS) {
            JsonData json = JsonMapper.ToObject(body.responseBody);
            if(null == json ||
                !json.IsArray) {
                return;
            }

            for(Int32 i = 0; i < json.Count; ++i) {
                PayHistoryData once = new PayHistoryData();
                // Items that fail Decode are skipped.
                if(once.Decode(json[i])) {
                    historyList.Add(once);
                }
            }
        }

        // This runs for both a success and a non-success flag, so the model always gets a list,
        // which may be empty.
        m_model.SetHistoryDatas(historyList);

        // _RefreshHistory dispatches only when the model returns a non-null history.
        _RefreshHistory();
    }

    private void _OnGoodsResponse(IEvent evt) {
        // The cast assumes evt.data is an object array with at least two entries.
        object[] data = evt.data as object[];
        // data[0] is the response and data[1] tells whether to refresh the goods view.
        HttpResponseData body = data[0] as HttpResponseData;
        if(HttpTipsHelper.ChekHttpRespNetworkFailed(body)) {
            return;
        }

        List<PayChipData> goodsList = new List<PayChipData>();
        if(body.flag == HttpRespCode.SUCCESS) {
            JsonData json = JsonMapper.ToObject(body.responseBody);
            if(null == json ||
                !json.IsArray) {
                return;
            }

            //清除原来的数据, 以服务端的数据为准
            m_model.ClearGoodsDatas();

            // The model is cleared before decoding, so a response whose items all fail Decode
            // leaves an empty goods list.
            for(Int32 i = 0; i < json.Count; ++i) {
                PayChipData once = new PayChipData();
                if(once.Decode(json[i])) {
                    goodsList.Add(once);
                }
            }

            // The list and discounts are stored before the refresh event, so the refreshed goods
            // view reads the new data.
            _SaveDatas(goodsList);

            if((Boolean)data[1]) {
                _RefreshGoods();
            }
        } else {
            // On a non-success flag, a bad-network tip shows for 2 seconds and the stored goods
            // stay as they were, because clearing happens only on success.
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
        }
    }

    private void _SaveDatas(List<PayChipData> arrPayDatas) {
        if(null == arrPayDatas) {
            return;
        }

        m_model.SetGoodsDatas(arrPayDatas);

        // Starts at -1 so any discount of 0 or more replaces it; with an empty list it stays -1.
        Int32 maxDiscount = -1;

        Dictionary<StoreMerchantType, Int32> merchant2Discount = new Dictionary<StoreMerchantType, Int32>();
        for(Int32 i = 0; i < arrPayDatas.Count; ++i) {
            PayChipData one = arrPayDatas[i];
            StoreMerchantType merchentType = one.m_by_merchant;

            // A merchant's entry is written when it first appears, and again when its stored value
            // is below this item's m_discount. The value written is the item's
            // getCommonDiscountPercent.
            if(!merchant2Discount.ContainsKey(merchentType) ||
                merchant2Discount[merchentType] < one.m_discount) {
                merchant2Discount[merchentType] = one.getCommonDiscountPercent();
            }

            // Example: discounts 0, 15 and 10 give a maximum of 15.
            if(arrPayDatas[i].m_discount > maxDiscount) {
                maxDiscount = arrPayDatas[i].m_discount;
            }
        }

        // The merchant map is stored on every call, even when it is empty.
        m_model.SetChannelDiscounts(merchant2Discount);

        // The update event is sent only when the maximum discount changes, which avoids redundant
        // UI refreshes.
        if(m_model.GetMaxDiscount() != maxDiscount) {
            m_model.SetMaxDiscount(maxDiscount);

            m_crossdispatcher.Dispatch(StoreEvent.Event_Update_Discount);
        }
    }

    private void _OnChannelResponse(IEvent evt) {
        // A null event is ignored, so nothing is cleared or dispatched.
        if(null == evt) {
            return;
        }

        object[] data = evt.data as object[];
        HttpResponseData response = data[0] as HttpResponseData;
        if(HttpTipsHelper.ChekHttpRespNetworkFailed(response)) {
            return;
        }

        if(response.flag == HttpRespCode.SUCCESS) {
            JsonData json = JsonMapper.ToObject(response.responseBody);
            if(null == json ||
                !json.IsArray) {
                return;
            }

            // Merchants are cleared only after the body parses as an array, so a malformed body
            // keeps the old list.
            m_model.ClearMerchantDatas();

            List<MerchantData> merchantList = new List<MerchantData>();
            for(Int32 i = 0; i < json.Count; ++i) {
                MerchantData one = new MerchantData();
                if(one.Decode(json[i])) {
                    merchantList.Add(one);
                }
            }

            m_model.SetMerchantDatas(merchantList);
            // The discount event is always sent after merchants change, because discounts depend
            // on the merchant list.
            m_crossdispatcher.Dispatch(StoreEvent.Event_Update_Discount);

            // data[1] decides whether the channel view is refreshed; the model and discount
            // updates happen either way.
            if((Boolean)data[1]) {
                _RefreshChannel();
            }

            //商品ID发生变化时, 重新计算破产折扣包
            m_crossdispatcher.Dispatch(BankruptDiscountEvent.EVENT_UPDATE_MERCHANT_INFO);
        } else {
            // A non-success flag shows the same 2-second bad-network tip and leaves the merchant
            // data untouched.
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
        }
    }

    private void _RefreshChannel() {
        m_crossdispatcher.Dispatch(StoreEvent.Event_Refresh_Channel_View);
    }
    private void _RefreshGoods() {
        m_crossdispatcher.Dispatch(StoreEvent.CMD_Rrfresh_Goods_View_Event);
    }

    private void _RefreshHistory() {
        // No event is sent when the model holds no history list.
        if(null != m_model.GetHistoryDatas()) {
            m_crossdispatcher.Dispatch(StoreEvent.Event_Refresh_History_View_Event);
        }
    }

    /// <summary>
    /// dispatch params
    /// </summary>
    public class StoreHttpParams {
        /// <summary>
        /// Pairs a store HTTP event with its response data.
        /// </summary>
        public StoreHttpEvent _Event;
        public HttpResponseData _Data;
    }
}
