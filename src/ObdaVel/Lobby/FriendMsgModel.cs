/*
 * Keeps the lobby's friend message list together with its paging state: the start index of the
 * last page loaded, whether every message has been fetched, and whether delete mode is on. The
 * network proxy fills it page by page through Clear, SetMsgStartIndex, SetAllFriendsMsgDatas and
 * SetTotalFriendsMessageState, and views read it back by index or as the whole list. Messages are
 * matched by msg_id, and msg_status 1 is the value counted as unread.
 */
using System.Collections.Generic;
using System;
using ObdaVel.Public;
using ObdaVel.Main;
using ObdaVel.Pattern;
using strange.extensions.command.api;

namespace Obdavel.Lobby
{
    public class FriendMsgModel : IFriendMsgModel
    {
        /// <summary>
        /// 是否查看删除按钮
        /// </summary>
        bool isDeleted = false; 
        /// <summary>
        /// 是否已经把消息全部请求
        /// </summary>
        private bool _isAllMessage = false;

        /// <summary>
        /// 消息列表中的消息数量
        /// </summary>
        private int _msgStartIndex = 0;

        /// <summary>
        /// 朋友消息数据
        /// </summary>
        private List<FriendsMessageData> m_arrFriendMsgDatas = new List<FriendsMessageData>();


        public FriendMsgModel()
        {

        }

        public List<FriendsMessageData> GetAllFriendsMsgDatas()
        {
            // Returns the live list itself, so callers that change it change the model.
            return m_arrFriendMsgDatas;
        }

        public void Clear()
        {
            // The delete state is not reset here.
            _msgStartIndex = 0;
            _isAllMessage = false;
            m_arrFriendMsgDatas.Clear();
        }

        public void SetMsgStartIndex(int msgStartIndex)
        {
            _msgStartIndex = msgStartIndex;
        }

        public int GetMsgStartIndex()
        {
            return _msgStartIndex;
        }

        public void SetTotalFriendsMessageState(bool isFriendsAllMessage)
        {
            _isAllMessage = isFriendsAllMessage;
        }

        public bool GetTotalFriendsMessageState()
        {
            return _isAllMessage;
        }

        public void SetAllFriendsMsgDatas(List<FriendsMessageData> datas)
        {
            if (null == datas)
            {
                return;
            }

            // For each incoming message still marked 1, an existing message with the same msg_id
            // passes on its status. For example, if id "7" was set to 0 by ClearNewMsg and arrives
            // again as 1, the new copy is stored as 0.
            for (int i = 0; i < datas.Count; i++)
            {
                if (1 == datas[i].msg_status)
                {
                    for (var j = 0; j < m_arrFriendMsgDatas.Count; j++)
                    {
                        if (m_arrFriendMsgDatas[j].msg_id == datas[i].msg_id)
                        {
                            datas[i].msg_status = m_arrFriendMsgDatas[j].msg_status;
                            break;
                        }
                    }
                    continue;
                }
            }

            if (null == datas)
            {
                return;
            }

            if (null == m_arrFriendMsgDatas)
            {
                m_arrFriendMsgDatas = new List<FriendsMessageData>();
            }

            // Every incoming message is appended, including ones whose msg_id is already in the
            // list.
            for (int i = 0; i < datas.Count; i++)
            {
                m_arrFriendMsgDatas.Add(datas[i]);
            }
        }

        /// <summary>
        /// 获取未读消息数量
        /// </summary>
        public int GetFriendNewMsg()
        {
            int curOnline = 0;
            if (null == m_arrFriendMsgDatas)
            {
                return curOnline;
            }

            for (int i = 0; i < m_arrFriendMsgDatas.Count; i++)
            {
                if (1 == m_arrFriendMsgDatas[i].msg_status)
                {
                    curOnline++;
                }
            }

            // Returns -1 rather than 0 when no message has status 1, so callers see either -1 or a
            // positive count.
            return curOnline == 0 ? -1 : curOnline;
        }

        /// <summary>
        /// 添加新消息
        /// </summary>
        /// <param name="msgData"></param>
        public void InsertFriendNewMsg(FriendsMessageData msgData)
        {
            if (null != m_arrFriendMsgDatas)
            {
                // A new message goes to the front, ahead of every loaded page.
                m_arrFriendMsgDatas.Insert(0, msgData);
            }
        }

        /// <summary>
        /// 清除新消息状态
        /// </summary>
        public void ClearNewMsg()
        {
            if (null == m_arrFriendMsgDatas)
            {
                return;
            }

            for (int i = 0; i < m_arrFriendMsgDatas.Count; i++)
            {
                m_arrFriendMsgDatas[i].msg_status = 0;
            }
        }

        public FriendsMessageData GetFriendsMsgData(int nIndex)
        {
            // A negative or too-large index returns null instead of throwing.
            if (null == m_arrFriendMsgDatas || (0 > nIndex || nIndex >= m_arrFriendMsgDatas.Count))
            {
                return null;
            }
            return m_arrFriendMsgDatas[nIndex];
        }

        public int GetFriendMessagesCount()
        {
            if (null == m_arrFriendMsgDatas)
            {
                return 0;
            }
            return this.m_arrFriendMsgDatas.Count;
        }

        public void DeleteMsgId(string msgId)
        {
            if (null == m_arrFriendMsgDatas)
            {
                return;
            }

            int removeIndex = -1;
            // Only the first message with a matching msg_id is removed; an unknown id leaves the
            // list unchanged.
            for (int i = 0; i < m_arrFriendMsgDatas.Count; i++)
            {
                if (m_arrFriendMsgDatas[i].msg_id.Equals(msgId))
                {
                    removeIndex = i;
                    break;
                }
            }

            if (removeIndex != -1)
            {
                m_arrFriendMsgDatas.RemoveAt(removeIndex);
            }
        }

        public void SetDeleteState(bool isDeleted)
        {
            this.isDeleted = isDeleted;
        }

        public bool GetDeleteState()
        {
            return isDeleted;
        }
    }
}
