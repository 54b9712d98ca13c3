/*
 * Receives the friend system's HTTP responses and turns them into model updates and global UI
 * events. Init registers five handlers on the dispatcher of the FriendsSystemHttpService
 * singleton, keyed by FriendsSystemServiceEvent. Each handler first dispatches
 * EVENT_SHOW_DATA_LOADING with false, so the loading indicator is hidden even when the handler
 * returns early, and then checks for a network failure and a null response before reading the
 * JSON. The list responses fill IFriendsListDataModel or IFriendMsgModel page by page, where a
 * start index of 0 means the list is rebuilt, and then dispatch an event that tells the views to
 * redraw.
 */
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using System.Collections.Generic;
using ObdaVel.FriendsSystem;
using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Utils;

namespace ObdaVel.Lobby
{
    public class FriendSystemNetMsgProxy : IFriendSystemNetMsgProxy
    {
        /// <summary>
        /// These values are the keys the handlers are registered under on the service's dispatcher.
        /// </summary>
        public enum FriendsSystemServiceEvent
        {
            /// <summary>
            /// 返回好友列表数据
            /// </summary>
            EVENT_RETURN_FRIENDS_LIST_SERVICE       = 0x00,
            /// <summary>
            /// 返回删除好友列表
            /// </summary>
            EVENT_RETURN_DELETE_FRIEND_SERVICE      = 0x01,
            /// <summary>
            /// 返回添加好友
            /// </summary>
            EVENT_RETURN_ADD_FRIEND_RESPONSE        = 0x02,
            /// <summary>
            /// 返回好友消息列表
            /// </summary>
            Event_Request_Msg_List                  = 0x03,
            /// <summary>
            /// 返回删除好友消息列表
            /// </summary>
            Event_Request_Del_Msg                   = 0x04,
        }

        public FriendSystemNetMsgProxy()
        {

        }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public Obdavel.Lobby.IFriendsListDataModel m_friends_Data_model { get; set; }
        [Inject]
        public Obdavel.Lobby.IFriendMsgModel m_friend_msg_model { get; set; }

        /// <summary>
        /// This class never calls _UpdateListener with false, so once Init has run the handlers
        /// stay registered on the singleton.
        /// </summary>
        public void Init()
        {
            _UpdateListener(true);
        }

        /// <summary>
        /// toAdd adds or removes all five listeners together.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            FriendsSystemHttpService httpService = Singleton<FriendsSystemHttpService>.Instance;

            httpService.dispatcher.UpdateListener(toAdd,
                                            FriendsSystemServiceEvent.EVENT_RETURN_FRIENDS_LIST_SERVICE,
                                            _OnCompleteRequestFriendList);
            httpService.dispatcher.UpdateListener(toAdd,
                                            FriendsSystemServiceEvent.EVENT_RETURN_DELETE_FRIEND_SERVICE,
                                            _OnCompleteRequestDeleteFriend);
            httpService.dispatcher.UpdateListener(toAdd,
                                            FriendsSystemServiceEvent.EVENT_RETURN_ADD_FRIEND_RESPONSE,
                                            _OnCompleteRequestAddFriend);
            httpService.dispatcher.UpdateListener(toAdd,
                                            FriendsSystemServiceEvent.Event_Request_Msg_List,
                                            _OnCompleteRequestFriendMsg);
            httpService.dispatcher.UpdateListener(toAdd,
                                            FriendsSystemServiceEvent.Event_Request_Del_Msg,
                                            _OnCompleteRequestDelFriendMsg);
        }

        /// <summary>
        /// 添加好友的回调
        /// </summary>
        /// <param name="evt"></param>
        private void _OnCompleteRequestAddFriend(IEvent evt)
        {
            // Hidden first, so the indicator shown when the request started goes away on every
            // outcome.
            m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData rspData = evt.data as HttpResponseData;

            // Network failures are left to HttpTipsHelper, and the handler ends here.
            if (HttpTipsHelper.ChekHttpRespNetworkFailed(rspData))
            {
                return;
            }

            if (null == rspData)
            {
                TFDebugLog.Error(new object[] { "response is null" });
                return;
            }

            if (rspData.flag == HttpRespCode.SUCCESS)
            {
                                
                // A successful body is a number: a value above 0 means the friend was added, "-1"
                // means already a friend, and "-2" means the friend limit was reached. Any other
                // value at or below 0 shows no tip.
                string strResponseBody = rspData.responseBody.ToString();
                if (!string.IsNullOrEmpty(strResponseBody))
                {
                    if (Convert.ToInt64(strResponseBody) > 0)
                    {
                        // After a new friend is added, the first page of the friend list is
                        // requested again, and _OnCompleteRequestFriendList then clears and
                        // rebuilds the friends model.
                        Singleton<FriendsSystemHttpService>.Instance.RequestFriendList(0);
                        m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_ADD_FRIEND_SUCESS);

                        //强制提示
                        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.AddFriendSuccess"),
                                                    CommonTips.TipsType.TopTips,
                                                    CommonTips.AppearType.FadeOutAndIn,
                                                    2f);
                    }
                    else if (strResponseBody.Equals("-1"))
                    {
                        //用户已经是好友
                        m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_ADD_FRIEND_SUCESS);

                        // The already-a-friend case has just dispatched EVENT_ADD_FRIEND_SUCESS,
                        // so listeners react as they do to a new friend, and only the tip differs.
                        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.FriendAlreadyExist"),
                                                    CommonTips.TipsType.TopTips,
                                                    CommonTips.AppearType.FadeOutAndIn,
                                                    2f);
                    }
                    else if (strResponseBody.Equals("-2"))
                    {
                        //好友数达到最大值
                        TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.MaxFriends"),
                                                    CommonTips.TipsType.TopTips,
                                                    CommonTips.AppearType.FadeOutAndIn,
                                                    2f);
                    }
                }
            }
            else
            {
                // A non-success flag shows the generic failure tip, whatever the body says.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.AddFriendFailed"),
                                            CommonTips.TipsType.TopTips,
                                            CommonTips.AppearType.FadeOutAndIn,
                                            2f);
            }
        }

        /// <summary>
        /// 删除好友消息列表
        /// </summary>
        /// <param name="evt"></param>
        private void _OnCompleteRequestDelFriendMsg(IEvent evt)
        {
            m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData rspData = evt.data as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(rspData))
            {
                return;
            }

            if (null == rspData)
            {
                TFDebugLog.Error(new object[] { "response is null" });
                return;
            }

            if (rspData.flag == HttpRespCode.SUCCESS)
            {
                // The body's list array carries the deleted message id. Only its first element is
                // used, parsed as an unsigned 64-bit number and then matched as text against
                // msg_id.
                var list = JsonHelper.GetListFromObj(LitJson.JsonMapper.ToObject(rspData.responseBody), "list");

                if(null != list && list.Count > 0)
                {
                    ulong msgId = JsonHelper.GetUint64FromJData(list[0]);
                    m_friend_msg_model.DeleteMsgId(msgId.ToString());
                }
            }

        }

        /// <summary>
        /// 请求好友消息列表
        /// </summary>
        /// <param name="evt"></param>
        private void _OnCompleteRequestFriendMsg(IEvent evt)
        {
            m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, false);

            object[] data = evt.data as object[];
            // evt.data is an object array holding the response and the page's start index, and the
            // index is read before the failure checks.
            HttpResponseData rspData = data[0] as HttpResponseData;

            int startIndex = (int)data[1];

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(rspData))
            {
                return;
            }

            if (null == rspData)
            {
                TFDebugLog.Error(new object[] { "response is null" });
                return;
            }

            // A start index of 0 empties the model before the success flag is checked, so a failed
            // first-page response still leaves the message list empty.
            if (0 == startIndex)
            {
                m_friend_msg_model.Clear();
            }

            List<FriendsMessageData> friendsMessage = new List<FriendsMessageData>();
            if (rspData.flag == HttpRespCode.SUCCESS)
            {
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(rspData.responseBody);


                // A body that is not a JSON array is ignored, and then no redraw event is sent.
                if (jsonData.IsArray)
                {
                    for (int i = 0; i < jsonData.Count; i++)
                    {
                        FriendsMessageData friendMsgData = new FriendsMessageData();
                        // Messages that fail to decode are dropped from the page.
                        bool isDecode = friendMsgData.Decode(jsonData[i]);
                        if (isDecode)
                        {
                            friendsMessage.Add(friendMsgData);
                        }
                    }

                    //保存好友消息列表开始处ID
                    m_friend_msg_model.SetMsgStartIndex(startIndex);

                    //保存好友消息数量
                    m_friend_msg_model.SetAllFriendsMsgDatas(friendsMessage);


                    //判断是否已全部加载
                    if (jsonData.Count == 0)
                    {
                        // The end mark counts raw JSON entries, not decoded ones, so the list
                        // counts as complete only after a page comes back with no entries at all.
                        m_friend_msg_model.SetTotalFriendsMessageState(true);
                    }
                    else
                    {
                        m_friend_msg_model.SetTotalFriendsMessageState(false);
                    }

                    m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_FRIENDS_MSG_LIST);
                }
            }
        }

        /// <summary>
        /// 请求好友列表
        /// </summary>
        /// <param name="evt"></param>
        private void _OnCompleteRequestFriendList(IEvent evt)
        {
            m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, false);

            object[] data = evt.data as object[];
            // The layout matches the message list: the response comes first and the start index
            // second.
            HttpResponseData rspData = data[0] as HttpResponseData;

            int startIndex = (int)data[1];

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(rspData))
            {
                return;
            }

            if (null == rspData)
            {
                TFDebugLog.Error(new object[] { "response is null" });
                return;
            }

            if (rspData.flag == HttpRespCode.SUCCESS)
            {
                var list = JsonHelper.GetListFromObj(LitJson.JsonMapper.ToObject(rspData.responseBody), "list");

                // A body without a list array ends the handler without touching the model or
                // sending a redraw.
                if (null == list)
                {
                    return;
                }

                List<FriendsBaseInfo> friendsInfo = new List<FriendsBaseInfo>();
                foreach (var item in list)
                {
                    FriendsBaseInfo friendInfo = new FriendsBaseInfo();
                    bool ret = friendInfo.Decode(item);
                    if (ret)
                    {
                        friendsInfo.Add(friendInfo);
                    }
                }

                // Unlike the message list, the friends model is cleared only after a successful
                // response has been decoded.
                if(0 == startIndex)
                {
                    m_friends_Data_model.Clear();
                }
                // This end mark counts decoded friends, so a page of three entries that all fail
                // to decode gives 0 and also marks the list complete.
                if(0 == friendsInfo.Count)
                {
                    m_friends_Data_model.SetTotalFriendsState(true);
                }
                else
                {
                    m_friends_Data_model.SetTotalFriendsState(false);
                }
                // Decoded friends are appended after any earlier pages.
                m_friends_Data_model.AddFriendsData(friendsInfo);

                m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_FRIENDS_LIST);
            }
            else
            {
                // A non-success flag on the friend list shows the bad-network tip, and the model
                // is left unchanged.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"),
                                            CommonTips.TipsType.TopTips,
                                            CommonTips.AppearType.FadeOutAndIn,
                                            2f);
            }
        }

        /// <summary>
        /// 删除好友
        /// </summary>
        /// <param name="evt"></param>
        private void _OnCompleteRequestDeleteFriend(IEvent evt)
        {
            m_globalDispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, false);

            HttpResponseData rspData = evt.data as HttpResponseData;

            if (HttpTipsHelper.ChekHttpRespNetworkFailed(rspData))
            {
                return;
            }

            if (null == rspData)
            {
                TFDebugLog.Error(new object[] { "response is null" });
                return;
            }

            if (rspData.flag == HttpRespCode.SUCCESS)
            {
                var list = JsonHelper.GetListFromObj(LitJson.JsonMapper.ToObject(rspData.responseBody), "list");

                if (null != list && list.Count > 0)
                {
                    // As with message deletion, only the first id in the list is used, and that
                    // friend is removed from the friends model.
                    ulong userId = JsonHelper.GetUint64FromJData(list[0]);
                    m_friends_Data_model.DeleteFriend(userId);
                }
            }

        }
    }

}
