/*
 * Holds friend messages. The full list can be replaced or read by index, alongside a paging start
 * index, a flag for whether all messages are loaded, deletion by message id, a separate
 * new-message count and a delete flag.
 */
using System.Collections.Generic;

namespace Obdavel.Lobby
{
    public interface IFriendMsgModel
    {
        void Clear();

        List<FriendsMessageData> GetAllFriendsMsgDatas();

        void SetAllFriendsMsgDatas(List<FriendsMessageData> datas);

        FriendsMessageData GetFriendsMsgData(int nIndex);

        void SetMsgStartIndex(int msgStartIndex);

        int GetMsgStartIndex();

        void SetTotalFriendsMessageState(bool isFriendsAllMessage);

        bool GetTotalFriendsMessageState();

        int GetFriendMessagesCount();

        void DeleteMsgId(string msgId);

        int GetFriendNewMsg();

        void InsertFriendNewMsg(FriendsMessageData msgData);

        void ClearNewMsg();

        void SetDeleteState(bool deleted);

        bool GetDeleteState();
    }
}
