/*
 * Connects the message-center HTTP replies to the model and the view. Init registers three
 * handlers on MessageCenterHttpService's dispatcher and one on the global dispatcher. The list
 * handler decodes each element of the reply array, replaces the model's list, and dispatches
 * Event_Update_View. The award handler marks the claimed messages as received and plays a reward
 * animation. The delete handler removes from the model the first id in the reply. Each reply
 * handler returns early when HttpTipsHelper reports a network failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObdaVel.Json;
using LitJson;
using Gaple;
using ObdaVel.Http;
using Gaple.Table;
using ObdaVel.Utils;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby
{
    public class MsgCenterNetMsgProxy : IMsgCenterNetMsgProxy
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IMessageCenterModel m_model { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        public MsgCenterNetMsgProxy()
        { }

        public void Init()
        {
            // Must run before any reply arrives. Passing true adds the handlers; false would
            // remove them.
            _UpdateListener(true);
        }

        private void _UpdateListener(bool toAdd)
        {
            MessageCenterHttpService httpService = ObdaVel.Pattern.Singleton<MessageCenterHttpService>.Instance;
            httpService.dispatcher.UpdateListener(toAdd, MsgHttpEvent.Event_Request_Msg_List, _OnRequestMsgList);
            httpService.dispatcher.UpdateListener(toAdd, MsgHttpEvent.Event_Request_Get_Award, _OnGetAward);
            httpService.dispatcher.UpdateListener(toAdd, MsgHttpEvent.Event_Request_Del_Msg, _OnDelMsg);

            m_globalDispatcher.UpdateListener(toAdd, MessageCenterEvent.Event_Open_View, _OpenView);
        }

        private void _OpenView()
        {
            m_manager.OpenView(PoolViewType.Message_View);
        }

        private void _OnRequestMsgList(IEvent payload)
        {
            // 消除Http网络提示
            m_globalDispatcher.Dispatch(MessageCenterEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData responseData = payload.data as HttpResponseData;

            // 检查网络数据错误
            bool bRet = HttpTipsHelper.ChekHttpRespNetworkFailed(responseData);
            if (bRet) { return; }

            if (responseData.flag == HttpRespCode.SUCCESS)
            {
                JsonData jsonData = JsonMapper.ToObject(responseData.responseBody);
                // A successful body that is not an array leaves both the model and the view
                // unchanged.
                if (jsonData.IsArray)
                {
                    List<MessageCenterData> datas = new List<MessageCenterData>();
                    for (int i = 0; i < jsonData.Count; ++i)
                    {
                        MessageCenterData MsgData = new MessageCenterData();
                        // Elements that fail to decode are dropped.
                        bool b = MsgData.Decode(jsonData[i]);
                        if (b)
                        {
                            datas.Add(MsgData);
                        }
                    }
                    m_model.SetAllMsgDatas(datas);
                    m_globalDispatcher.Dispatch(MessageCenterEvent.Event_Update_View);
                }
            }
            else
            {
                // A reply that is not a success still refreshes the view, using the list already
                // held.
                m_globalDispatcher.Dispatch(MessageCenterEvent.Event_Update_View);
            }
        }

        private void _OnGetAward(IEvent payload)
        {
            HttpResponseData responseData = payload.data as HttpResponseData;
            // 检查网络数据错误
            bool bRet = HttpTipsHelper.ChekHttpRespNetworkFailed(responseData);
            if (bRet){ return; }

            if (responseData.flag == HttpRespCode.SUCCESS)
            {
                List<RewardInfo> arrRewardInfos = new List<RewardInfo>();
                RewardInfo info = null;

                JsonData jsonData = JsonMapper.ToObject(responseData.responseBody);
                if (null == jsonData)
                {
                    TFDebugLog.Error("_OnGetAward json data decode error");
                    return;
                }
                List<JsonData> arrMsgId = JsonHelper.GetListFromObj(jsonData, "list", null);
                if (null == arrMsgId)
                {
                    TFDebugLog.Error("_OnGetAward json data decode error");
                    return;
                }
                // For each id in the list, finds the matching message and sets its attachment
                // state to 0, which the row then shows as received.
                for (int i = 0; i < arrMsgId.Count; ++i)
                {
                    string cMsgId = arrMsgId[i].ToString();
                    if (string.IsNullOrEmpty(cMsgId)) { continue; }

                    List<MessageCenterData> allMsgDatas = m_model.GetAllMsgDatas();
                    for (int nId = 0; nId < allMsgDatas.Count; ++nId)
                    {
                        if (allMsgDatas[nId].m_cMsgId.Equals(cMsgId))
                        {
                            allMsgDatas[nId].m_nMsgAwardStatus = 0;

                            int nNum;
                            // Only the first attachment is used, and its num is parsed as an int.
                            // For example, type 3 with num "500" gives RewardInfo(3, 500); a num
                            // that is not a number gives no reward.
                            bool b = int.TryParse(allMsgDatas[nId].m_arrAwards[0].m_cNum, out nNum);
                            if (b)
                            {
                                info = new RewardInfo(allMsgDatas[nId].m_arrAwards[0].m_nType, nNum);
                            }
                            break;
                        }
                    }
                }

                // Only the last reward that parsed is shown, because info is overwritten for each
                // id. If none parsed, the view is not refreshed either.
                if (null != info)
                {
                    arrRewardInfos.Add(info);
                    RewardHelper.Instance.ShowRewardAnimation(arrRewardInfos);
                    m_globalDispatcher.Dispatch(MessageCenterEvent.Event_Update_View);
                }
            }
            else
            {
                // A non-success flag shows a bad-network tip for 2 seconds.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            }
        }

        private void _OnDelMsg(IEvent payload)
        {
            HttpResponseData responseData = payload.data as HttpResponseData;
            // 检查网络数据错误
            bool bRet = HttpTipsHelper.ChekHttpRespNetworkFailed(responseData);
            if (bRet) { return; }

            if (responseData.flag == HttpRespCode.SUCCESS)
            {
                JsonData jsonData = JsonMapper.ToObject(responseData.responseBody);
                if (null == jsonData || !jsonData.IsObject) { return; }
                List<JsonData> arrMsgId = JsonHelper.GetListFromObj(jsonData, "list", null);
                if (null == arrMsgId || arrMsgId.Count <= 0) { return; }

                // Only the first id is used. It is cast to int and back to a string to match the
                // model's string ids; for example, 42 becomes "42".
                int nMsgId = (int)arrMsgId[0];
                m_model.DeleteMessageById(nMsgId.ToString());
            }

        }

        /// <summary>
        /// Events raised by MessageCenterHttpService's dispatcher, one for each kind of request.
        /// </summary>
        public enum MsgHttpEvent
        {
            Event_Request_Msg_List,
            Event_Request_Get_Award,
            Event_Request_Del_Msg,
        }
    }
}
