/*
 * Keeps a per-table cache of player base info keyed by user id, plus per-user callbacks that are
 * told when that info arrives. Callers register a handler object and a callback; the manager
 * answers from the cache at once when it can and asks UserinfoHttpService for fresh data. The
 * service's response event is parsed here and passed to every callback registered for each
 * returned user, and then the cache is updated. It also holds the seat transforms and the local
 * player's remaining free prop counts, which are only stored and read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObdaVel.Public;
using ObdaVel.Personal;
using ObdaVel.Http;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace Gaple.Table
{
    public class GiftData
    {
    }

    public class PlayerInfoMgr : IPlayerInfoMgr
    {
        /// <summary>
        /// The injected service both sends the user info request and owns the dispatcher its
        /// outcome events arrive on; the global context dispatcher below only announces that a
        /// response has been parsed.
        /// </summary>
        [Inject]
        public IUserinfoHttpService m_serivce { get; set; }
        /// <summary>
        /// Decoded base info by user id, filled from query responses, from SetPlayerInfo, and
        /// lazily with the local user's own global info.
        /// </summary>
        private Dictionary<int, ObdaVel.Personal.UserBaseInfo> m_arrPlayerInfos = new Dictionary<int, ObdaVel.Personal.UserBaseInfo>();
        private Dictionary<int, GiftData> m_arrGiftInfos;

        /// <summary>
        /// A true value forces a refresh in RegisterPlayerInfoMsgHandler even when the user is
        /// cached; OnBaseInfoReceived sets it back to false.
        /// </summary>
        private Dictionary<int, bool> m_arrForceInfos = new Dictionary<int, bool>();
        /// <summary>
        /// Outer key is the user id and inner key is the caller's handler object, so one object
        /// holds at most one callback per user and can unregister just its own.
        /// </summary>
        private Dictionary<int, Dictionary<object, PlayerInfoCallback>> m_arrPlayerinfoHandlers = new Dictionary<int, Dictionary<object, PlayerInfoCallback>>();// 玩家基本信息回调
        private Dictionary<int, Dictionary<GameObject, GiftInfoCallback>> m_arrGiftHandlers;

        private UnityEngine.Transform[] tfPlayers;// 玩家位置信息数组

        /// <summary>
        /// 道具剩余使用次数详情
        /// </summary>
        private Dictionary<PropType, int> dicFreePropInfo = new Dictionary<PropType, int>();

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher
        {
            get;
            set;
        }

        #region 接口
        /// <summary>
        /// 设置玩家位置信息
        /// </summary>
        /// <param name="tfPlayers"></param>
        public void SetPlayerTransformInfo(UnityEngine.Transform[] tfPlayers)
        {
            this.tfPlayers = tfPlayers;
        }

        public UnityEngine.Transform[] GetPlayerTransformInfo()
        {
            // Callers get either an array of at least five transforms or null, never a shorter
            // array.
            if (tfPlayers == null || tfPlayers.Length < 5)
            {
                return null;
            }

            return tfPlayers;
        }

        /// <summary>
        /// 设置自己道具免费情况
        /// </summary>
        /// <param name="dicFreePropInfo"></param>
        public void SetFreePropInfo(Dictionary<PropType, int> dicFreePropInfo)
        {
            // Stores the caller's dictionary instance itself, so later changes made through
            // SetFreePropNumByType are visible through the caller's reference too.
            this.dicFreePropInfo = dicFreePropInfo;
        }


        /// <summary>
        /// 使用道具后设置道具剩余数量
        /// </summary>
        /// <param name="type"></param>
        /// <param name="num"></param>
        public void SetFreePropNumByType(PropType type, int num)
        {
            // Only prop types already present are updated; an unknown type is ignored rather than
            // added.
            if (dicFreePropInfo.ContainsKey(type))
            {
                dicFreePropInfo[type] = num;
            }
        }

        /// <summary>
        /// 获取道具数量配置
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int GetFreePropNumNByType(PropType type)
        {
            int num = 0;

            // A prop type with no entry reads as zero free uses.
            if (!dicFreePropInfo.TryGetValue(type, out num))
            {
                return 0;
            }
            return num;
        }

        /// <summary>
        /// Registers the same handler and callback for every id, replacing any callback that
        /// handler already had for that user, calls back at once for ids already cached, then sends
        /// one query for the whole list. Example: ids [7, 9] with only 7 cached gives one immediate
        /// callback for 7 and a single request for both.
        /// </summary>
        public void BatchRegisterPlayerInfoMsgHandler(List<int> arrUserIds, object handler, bool forceUpdate, PlayerInfoCallback callback, GiftInfoCallback giftCallback = null)
        {
            ObdaVel.Personal.UserBaseInfo info = null;
            foreach (int nUserId in arrUserIds)
            {
                if (!m_arrPlayerinfoHandlers.ContainsKey(nUserId))
                {
                    m_arrPlayerinfoHandlers[nUserId] = new Dictionary<object, PlayerInfoCallback>();
                }

                m_arrPlayerinfoHandlers[nUserId][handler] = callback;

                if (GetPlayerInfo(nUserId, ref info))
                {
                    callback(info);
                }
            }

            SendQueryBaseInfoMsg(arrUserIds);
        }

        /// <summary>
        /// Drops every registered callback but keeps the cached info, so GetPlayerInfo still
        /// succeeds for users seen before.
        /// </summary>
        public void UnRegisterAllPlayerInfoHandler()
        {
            if (m_arrPlayerinfoHandlers != null)
            {
                m_arrPlayerinfoHandlers.Clear();
            }

            if (m_arrGiftHandlers != null)
            {
                m_arrGiftHandlers.Clear();
            }
        }

        /// <summary>
        /// Queries when forceUpdate is set, the user is not cached, or the user's force flag is
        /// true; otherwise it only answers from the cache and registers nothing, so that caller
        /// gets no later updates.
        /// </summary>
        public void RegisterPlayerInfoMsgHandler(int nUserid, object handler, PlayerInfoCallback callback, bool forceUpdate = true)
        {
            ObdaVel.Personal.UserBaseInfo info = new ObdaVel.Personal.UserBaseInfo();
            if (forceUpdate || !GetPlayerInfo(nUserid, ref info) || (m_arrForceInfos.ContainsKey(nUserid) && m_arrForceInfos[nUserid]))
            {
                if (!m_arrPlayerinfoHandlers.ContainsKey(nUserid))
                {
                    m_arrPlayerinfoHandlers[nUserid] = new Dictionary<object, PlayerInfoCallback>();   
                }

                // An existing callback for this handler is kept, unlike the batch method, which
                // overwrites it.
                if (!m_arrPlayerinfoHandlers[nUserid].ContainsKey(handler))
                {
                    m_arrPlayerinfoHandlers[nUserid][handler] = callback;
                }

                List<int> arrUserids = new List<int>();
                arrUserids.Add(nUserid);
                SendQueryBaseInfoMsg(arrUserids);

                // The query is asynchronous, so this immediate callback uses any cached copy;
                // fresh data reaches the callback later through OnBaseInfoReceived.
                if (GetPlayerInfo(nUserid, ref info))
                {
                    callback(info);
                }
            }
            else
            {
                if (GetPlayerInfo(nUserid, ref info))
                {
                    callback(info);
                }
            }
        }
        public void UnRegisterPlayerInfoHandler(int nUserid, object handler)
        {
            // A missing user or handler makes this a no-op; the user's inner dictionary stays in
            // place even when it becomes empty.
            if (m_arrPlayerinfoHandlers == null || !m_arrPlayerinfoHandlers.ContainsKey(nUserid))
            {
                return;
            }
            if (m_arrPlayerinfoHandlers[nUserid] == null || !m_arrPlayerinfoHandlers[nUserid].ContainsKey(handler))
            {
                return;
            }
            m_arrPlayerinfoHandlers[nUserid].Remove(handler);
        }

        public bool GetPlayerInfo(int nUserid, ref ObdaVel.Personal.UserBaseInfo info)
        {
            if (m_arrPlayerInfos == null)
            {
                m_arrPlayerInfos = new Dictionary<int, UserBaseInfo>();
            }

            if (!m_arrPlayerInfos.ContainsKey(nUserid))
            {
                // On a miss, the local user's own id is served from the global user info and
                // cached, so the local player's data needs no query.
                if ((long)GlobalUserBaseInfo.GetInstance().GetUserInfo().userID == nUserid)
                {
                    info = GlobalUserBaseInfo.GetInstance().GetUserInfo();
                    m_arrPlayerInfos[nUserid] = info;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            info = m_arrPlayerInfos[nUserid];
            return true;
        }

        public ObdaVel.Public.UserSex GetPlayerSex(int userId)
        {
            ObdaVel.Personal.UserBaseInfo info = new ObdaVel.Personal.UserBaseInfo();
            if (GetPlayerInfo(userId, ref info))
            {
                return info.userSex;
            }
            // Users not found in the cache default to Male.
            return ObdaVel.Public.UserSex.Male;
        }

        /// <summary>
        /// Overwrites any cached entry without notifying handlers, and always reports success.
        /// </summary>
        public bool SetPlayerInfo(int nUserid, ObdaVel.Personal.UserBaseInfo info)
        {
            if (m_arrPlayerInfos == null)
            {
                m_arrPlayerInfos = new Dictionary<int, UserBaseInfo>();
            }

            m_arrPlayerInfos[nUserid] = info;
            return true;
        }


        /// <summary>
        /// 剔除缓存
        /// </summary>
        /// <param name="nUserid"></param>
        public void RemovePlayerInfo(int nUserid)
        {
            if (m_arrPlayerInfos == null)
            {
                m_arrPlayerInfos = new Dictionary<int, UserBaseInfo>();                
            }

            if (!m_arrPlayerInfos.ContainsKey(nUserid))
            {
                return;
            }

            m_arrPlayerInfos.Remove(nUserid);
        }
        #endregion
        // 获取到所有信息
        public void OnBaseInfoReceived(ObdaVel.Personal.UserBaseInfo info)
        {
            int nUserid = (int)info.userID;
            // The user id is narrowed to int to match the cache keys; info for a user with no
            // handler entry is dropped here and not cached.
            if (m_arrPlayerinfoHandlers == null || !m_arrPlayerinfoHandlers.ContainsKey(nUserid))
            {
                return;
            }

            Dictionary<object, PlayerInfoCallback> arrHandlers = m_arrPlayerinfoHandlers[nUserid];
            // Callbacks run before the cache is updated, so a callback that calls GetPlayerInfo
            // for this user still sees the previous entry.
            foreach (KeyValuePair<object, PlayerInfoCallback> kvp in arrHandlers)
            {
                kvp.Value(info);
            }

            m_arrPlayerInfos[nUserid] = info;
            // Clearing the force flag lets the next ordinary registration for this user be
            // answered from the cache.
            m_arrForceInfos[nUserid] = false;
        }




        #region 网络消息通讯
        /// <summary>
        /// Both listeners are added on the service's dispatcher, where UserinfoHttpService raises
        /// the outcome, before the request is sent, so even a response dispatched during the call
        /// is heard.
        /// </summary>
        public void SendQueryBaseInfoMsg(List<int> arrUserids)
        {
            m_serivce.m_dispather.AddListener(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Response, onPlayerinfoResponse);
            m_serivce.m_dispather.AddListener(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Failed, onPlayerinfoFailed);
            m_serivce.RequestUserinfo(arrUserids);
        }
        //返回包含所有请求的id的信息
        void onPlayerinfoResponse(IEvent evt)
        {
            try
            {
                HttpResponseData resp = evt.data as HttpResponseData;

                // The body must be a JSON array of encoded user records; anything else returns
                // early, before the finish event.
                JsonData dataInfos = JsonMapper.ToObject(resp.responseBody);
                if (dataInfos == null || !dataInfos.IsArray)
                {
                    return;
                }

                for (int i = 0; i < dataInfos.Count; i++)
                {
                    ObdaVel.Personal.UserBaseInfo info = new ObdaVel.Personal.UserBaseInfo();
                    // Records that fail DecodeEncry are skipped; the rest go through
                    // OnBaseInfoReceived one at a time.
                    if (info.DecodeEncry(dataInfos[i]))
                    {
                        OnBaseInfoReceived(info);
                    }
                }
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
            // Reached after the loop or after a logged exception, but not after the early
            // non-array return.
            g_dispatcher.Dispatch(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Parse_Finish);
        }
        //拿不到请求包含的几个id时
        void onPlayerinfoFailed(IEvent evt)
        {
            // Only the failure listener is removed here.
            m_serivce.m_dispather.RemoveListener(TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Failed, onPlayerinfoFailed);

            HttpResponseData signalData = evt.data as HttpResponseData;
        }

        #endregion
    }
}
