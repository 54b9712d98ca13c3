/*
 * Handles the server's replies for the player's owned gifts: the full list, showing or hiding a
 * gift, and selling one. Init binds three handlers on the dispatcher of the BagSystemHttpService
 * singleton. Each handler updates the injected user gifts model from the reply and then sends
 * refresh events on the global dispatcher. Every handler runs the same checks in order: network
 * failure, then a null response, then the response flag. The injected properties must be set
 * before any reply arrives, because the handlers use them directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Gaple;
using ObdaVel.Main;
using ObdaVel.BagSystem;
using ObdaVel.Http;
using ObdaVel.Utils;
using ObdaVel.Pattern;
using LitJson;
using System;

namespace ObdaVel.Lobby
{
    // 个人道具请求逻辑处理
    public class BagSystemNetMsgProxy : IBagSystemNetMsgProxy
    {
        #region 物品商城服务器协议监听类型 
        /// <summary>
        /// The order sets the numeric event ids, which start at 0; inserting a member shifts every
        /// later id.
        /// </summary>
        public enum BagSystemServiceEvent
        {
            EVENT_RETURN_GOODS_DATA_SERVICE = 0,    // 获取商品列表数据

            EVENT_RETURN_GIFTS_DATA_SERVICE,        // 获取礼物列表数据
            EVENT_RETURN_SHOW_GIFT_SERVICE,         // 显示或隐藏礼物
            EVENT_RETURN_SALE_GIFT_SERVICE,         // 卖出礼物
        }
        #endregion

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_globalDispatcher { get; set; }

        [Inject(strange.extensions.context.api.ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_crossDispatcher { get; set; }

        [Inject]
        public IUserGiftsModel m_giftsModel { get; set; }

        [Inject]
        public IGiftStoreModel m_storeModel { get; set; }

        public void Init()
        {
            _UpdateListener(true);
        }

        /// <summary>
        /// The same method adds or removes all three listeners, so each handler bound here must
        /// also be unbound through it.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            // All three listeners sit on this one singleton's dispatcher and are keyed by the enum
            // values above, so a handler only fires for its own event id.
            BagSystemHttpService httpService = Singleton<BagSystemHttpService>.Instance;

            // 个人道具请求协议
            httpService.dispatcher.UpdateListener(toAdd, BagSystemServiceEvent.EVENT_RETURN_GIFTS_DATA_SERVICE, _OnCompleteRequestGiftsData);
            // The show and sell handlers read the request's own parameters back from
            // respParamData, because on success the body carries only "1".
            httpService.dispatcher.UpdateListener(toAdd, BagSystemServiceEvent.EVENT_RETURN_SHOW_GIFT_SERVICE, _OnCompleteRequestGiftShowData);
            httpService.dispatcher.UpdateListener(toAdd, BagSystemServiceEvent.EVENT_RETURN_SALE_GIFT_SERVICE, _OnCompleteRequestSaleGiftData);
        }


		// 获取个人道具列表数据
		private void _OnCompleteRequestGiftsData(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            HttpResponseData response = evt.data as HttpResponseData;
            // The network failure check runs before the null check and receives the response as
            // is, even when it is null.
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }

            // The refresh event is sent even when the flag is not OK, so the view redraws with the
            // unchanged model.
            if (response.flag == HttpRespCode.SUCCESS)
            {
                JsonData o = LitJson.JsonMapper.ToObject(response.responseBody);
                if (o == null)
                {
                    TFDebugLog.Error("Please PHP Check Data !");
                    return;
                }

                string key = "list";
                // Records that fail to decode are dropped, and the model is replaced with whatever
                // remains.
                List<JsonData> arrDatas = ObdaVel.Json.JsonHelper.GetListFromObj(o, key, null);
                List<GiftBaseInfo> valueArr = new List<GiftBaseInfo>();
                // The null check sits in the loop condition, so a reply with no "list" key still
                // replaces the model, with an empty list.
                for (int i = 0; arrDatas != null && i < arrDatas.Count; i++)
                {
                    // Each record gets a fresh object, because Decode appends to the time list
                    // instead of clearing it, and a reused object would collect every earlier
                    // record's options.
                    GiftBaseInfo _GiftInfo = new GiftBaseInfo();
                    if (_GiftInfo.Decode(arrDatas[i]))
                    {
                        valueArr.Add(_GiftInfo);
                    }
                }

                m_giftsModel.SetAllGiftsDatas(valueArr);
            }

            m_globalDispatcher.Dispatch(Main.GiftStoreEvent.Event_Refresh_My_Gift_View);
        }

        // 请求展示礼物返回
        private void _OnCompleteRequestGiftShowData(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            HttpResponseData response = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }

            //1、截断param1参数data/type拿到数据：giftId、coeState
            string param = response.respParamData;
            // respParamData is expected as giftId and state joined by '&'. For example "105&1"
            // gives giftId 105 and coeState 1. Any parts after the second are ignored.
            string[] arr = param.Split('&');
            if (arr.Length < 2)
            {
                TFDebugLog.Error("_OnCompleteRequestGiftShowData | Param is error !");
                return;
            }
            int giftId = Convert.ToInt32(arr[0]);
            int coeState = Convert.ToInt32(arr[1]);

            // Success needs both an OK flag and a body of exactly "1"; anything else shows the
            // failure tip for the requested state.
            if (response.flag == HttpRespCode.SUCCESS && response.responseBody.Equals("1") == true)
            {
                //刷新显示隐藏状态
                List<GiftBaseInfo> arrData = m_giftsModel.GetAllGiftsDatas();
                // This is a linear search by gift id, and the break below means only the first
                // matching record changes. If no record matches, no tip is shown and no event is
                // sent.
                for (int i = 0; i < arrData.Count; i++)
                {
                    GiftBaseInfo itemInfo = arrData[i];
                    if (itemInfo.m_gift_id == giftId)
                    {
                        // Only 1 means take on. Any other value, 0 included, takes the branch that
                        // takes the gift off.
                        if (coeState == 1)
                        {
                            // Only one gift is worn at a time: all are cleared before this one is
                            // set.
                            m_giftsModel.ResetAllShowed();
                            itemInfo.m_is_using = true;
                            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_take_on_success"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                        }
                        else
                        {
                            itemInfo.m_is_using = false;
                            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_take_off_success"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                        }
                        //3、请求成功派发事件到商店
                        m_globalDispatcher.Dispatch(Main.GiftStoreEvent.Event_Refresh_My_Gift_View);
                        // The finish command carries the changed record itself, after the refresh
                        // event has been sent. The sell handler sends the same pair of events.
                        m_globalDispatcher.Dispatch(Main.GiftStoreEvent.CMD_Show_Gift_Finish_Handle, itemInfo);
                        break;
                    }
                }
            }
            else
            {
                // On failure the model is left as it was and no refresh event is sent. Only the
                // tip for the requested direction appears.
                if (coeState == 1)
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_take_on_failed"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                }
                else
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_take_off_failed"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                }
            }
        }

        // 请求卖出礼物返回
        private void _OnCompleteRequestSaleGiftData(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            HttpResponseData response = evt.data as HttpResponseData;
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(response))
            {
                return;
            }
            if (response == null)
            {
                TFDebugLog.Error("response is null");
                return;
            }

            if (response.flag == HttpRespCode.SUCCESS && response.responseBody.Equals("1") == true)
            {
                // The success tip is shown before the gift id is looked up, so it appears even
                // when the id is not found in the model below.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_sell_success"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);

                //一、1、获取请求ID
                string param = response.respParamData;

                //二、2、截取出giftID
                int spit = param.IndexOf("/");
                // The parameter is giftId and count split at the first '/'. For example "105/3"
                // gives spit 3, giftId 105 and giftNum 3.
                int giftId = Convert.ToInt32(param.Substring(0, spit));
                int giftNum = Convert.ToInt32(param.Substring(spit + 1));

                // The record is fetched before DeleteGiftCount runs, and that same reference is
                // later dispatched with the finish command.
                GiftBaseInfo giftInfo = m_giftsModel.GetGiftDataByGiftId(giftId);
                if (giftInfo != null)
                {
                    //刷新个人数据
                    m_giftsModel.DeleteGiftCount(giftId, giftNum);
                    //派发消息告知
                    m_globalDispatcher.Dispatch(Main.GiftStoreEvent.Event_Refresh_My_Gift_View);
                    //4、请求成功派发事件到商店
                    m_globalDispatcher.Dispatch(Main.GiftStoreEvent.CMD_Show_Gift_Finish_Handle, giftInfo);
                }
                else
                {
                    // A missing record only logs an error. The count is not changed and no refresh
                    // event is sent.
                    TFDebugLog.Error("BagSystemNetMsgProxy|_OnCompleteRequestSaleGiftData| Please Check giftId or giftInfo");
                }
            }
            else
            {
                // A failed sale leaves the model as it was and sends no events, matching the
                // failure path of the show handler.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("GiftStore.gift_sell_failed"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            }
        }

    }
}
