/*
 * Turns a chat message sent from a seat position into a ChatHistoryData entry, filled with the
 * sender's name and head info, and stores it in the chat model.
 */
using System.Collections.Generic;

using UnityEngine;

using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;


namespace ObdaVel.Table.Rummy
{
    public class SaveChatRecordCommand : EventCommand
    {
        [Inject]
        public IChatModel m_chatModel { get; set; }

        [Inject]
        public ITableModel m_tableModel { get; set; }

        [Inject]
        public IUserBaseInfoModel m_userModel { get; set; }

        public override void Execute()
        {
            // evt.data must be an object[] with the position id as an int at index 0 and the text
            // at index 1; a missing array or an int of another type makes this throw.
            object[] param = evt.data as object[];
            int nPosId = (int)param[0];
            string szContent = param[1] as string;

            _saveRecord(nPosId, szContent);
        }

        private void _saveRecord(int posid, string content)
        {
            // The position id is mapped to a seat id, and that seat id to a user id.
            int userId = m_tableModel.GetUserIdBySeatId(m_tableModel.GetSeatIdByPosId(posid));

            ChatHistoryData data = new ChatHistoryData();
            data.m_content = content;
            data.m_name = string.Empty;
            data.m_headUrl = string.Empty;
            // The player dictionary is searched by key for that user id; if none matches, nothing
            // is stored and the message is dropped.
            foreach (KeyValuePair<int, UserInfo> item in m_tableModel.GetPlayers())
            {
                if (item.Key == userId)
                {
                    data.m_userId = userId;
                    data.m_headId = item.Value.headid;
                    data.m_name = item.Value.userName;
                    data.m_headUrl = item.Value.headurl;
                    data.m_bIsMyself = userId == m_userModel.GetUserId();
                    m_chatModel.AddHistoryData(data);

                    break;
                }
            }
        }
    }
}
