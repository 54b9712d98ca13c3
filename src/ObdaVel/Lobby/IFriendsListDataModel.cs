/*
 * Holds the friend list. Data is appended in batches, read by index or as a whole, and removed by
 * user id, alongside a flag for whether all friends are loaded, the clicked friend, chip totals
 * and carry limits derived from a blind.
 */
using System.Collections.Generic;
using ObdaVel.FriendsSystem;

namespace Obdavel.Lobby
{
    public interface IFriendsListDataModel
    {
        void Clear();

        void AddFriendsData(List<FriendsBaseInfo> data);

        FriendsBaseInfo GetCurFriendData(int nIndex);

        void SetTotalFriendsState(bool isAllFriends);

        bool GetTotalFriendsState();

        int GetFriendsCount();

        List<FriendsBaseInfo> GetFriendsInfo();

        void DeleteFriend(ulong deletedUserId);

        void SetCurClickFriendData(FriendsBaseInfo _friendsBaseInfo);

        FriendsBaseInfo GetCurClickFriendData();

        ulong GetUserTotalchips();

        ulong GetMinCarryBlind(ulong Blind);

        ulong GetMaxCarryBlind(ulong Blind);

        void SetDeleteState(bool deleted);

        bool GetDeleteState();
    }
}
