/*
 * Chat model contract: it appends history entries, reads them by index with a count, and exposes a
 * separate list of chat strings with its own count, all reset by Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.Table.Rummy
{
    public interface IChatModel
    {
        void AddHistoryData(ChatHistoryData data);

        /// <summary>
        /// 获取冒泡文字
        /// </summary>
        /// <param name="nIndex">array[0-5]</param>
        /// <returns></returns>
        ChatHistoryData GetHistoryData(int nIndex);

        int GetHistoryCount();

        int GetChatCount();

        List<String> GetChats();

        void Clear();
    }
}
