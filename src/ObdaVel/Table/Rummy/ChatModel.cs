/*
 * Keeps a table's chat history in memory, along with a list of quick-chat phrases read on demand
 * from a JSON text file. History entries are appended, read by index and cleared. The quick-chat
 * list is filled the first time GetChatCount or GetChats finds it empty, and it survives Clear.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ObdaVel.Json;
using LitJson;
using Gaple.Table;


namespace ObdaVel.Table.Rummy
{
    public class ChatModel : IChatModel
    {
        private List<ChatHistoryData> m_arrDatas = new List<ChatHistoryData>();
        private List<string> m_arrChats = new List<string>();

        public void AddHistoryData(ChatHistoryData data)
        {
            if (null == m_arrDatas)
            {
                return;
            }
            // data itself is not checked, so a null entry can be stored and later returned.
            m_arrDatas.Add(data);
        }

        public int GetHistoryCount()
        {
            return m_arrDatas.Count;
        }

        public ChatHistoryData GetHistoryData(int nIndex)
        {
            // An out-of-range index returns null instead of throwing.
            if (null == m_arrDatas || nIndex < 0 || nIndex >= m_arrDatas.Count)
            {
                return null;
            }
            return m_arrDatas[nIndex];
        }

        public int GetChatCount()
        {
            if (null == m_arrChats)
            {
                return 0;
            }

            if (null == m_arrChats || m_arrChats.Count <= 0)
            {
                _InitQuickChat();
            }
           
            return m_arrChats.Count;
        }

        /// <summary>
        /// Returns at once when phrases are already loaded; if the file is missing or empty, or
        /// lacks the list, nothing is added and the next call tries to load again.
        /// </summary>
        private void _InitQuickChat()
        {
            if (null != m_arrChats && m_arrChats.Count > 0)
            {
                return;
            }

            if (null == m_arrChats)
            {
                m_arrChats = new List<string>();
            }

            string szFileName = string.Format("{0}{1}", PrefabName.Chat_Path, PrefabName.ChatQuickLanguageName);
            string fileText = CommonTool.LoadText(szFileName);
            if (string.IsNullOrEmpty(fileText))
            {
                return;
            }
            JsonData json = JsonMapper.ToObject(fileText);
            if (null != json)
            {
                List<JsonData> array = JsonHelper.GetListFromObj(json, "popularMessage_list");
                if (null != array && array.Count > 0)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        // Entry i is read under "liaotian-" plus i + 1, so the first entry uses
                        // "liaotian-1"; whatever the lookup returns is added.
                        string szChat = JsonHelper.GetStringFromObj(array[i], "liaotian-" + (i + 1).ToString());
                        m_arrChats.Add(szChat);
                    }
                }
            }
        }

        public List<string> GetChats()
        {
            _InitQuickChat();

            // Returns the model's own list, so a caller that changes it changes the model.
            return m_arrChats;
        }

        /// <summary>
        /// Clears the history only; the quick-chat phrases stay loaded.
        /// </summary>
        public void Clear()
        {
            if (null == m_arrDatas)
            {
                return;
            }
            m_arrDatas.Clear();
        }
    }

    public class ChatHistoryData
    {
        public int m_headId;
        public int m_userId;
        public bool m_bIsMyself;
        public string m_headUrl = string.Empty;
        public string m_name = string.Empty;
        public string m_content = string.Empty;
    }
}
