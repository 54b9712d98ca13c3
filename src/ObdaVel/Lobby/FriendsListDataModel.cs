/*
 * Holds the lobby's paged friend list, the friend last tapped, and whether delete mode is on. The
 * network proxy clears it for a first page, appends decoded pages, marks when no more friends
 * arrive, and removes friends by user id after a delete response. It also reads the player's chip
 * total and the carry limits from the room config for a given blind.
 */
using System.Collections.Generic;
using ObdaVel.FriendsSystem;
using ObdaVel.Public;
using ObdaVel.GameCfg;

namespace Obdavel.Lobby
{
    public class FriendsListDataModel : IFriendsListDataModel
    {
        /// <summary>
        /// 是否查看删除按钮
        /// </summary>
        bool isDeleted = false;    
        /// <summary>
        /// 是否还有朋友
        /// </summary>
        private bool _isAllFriends = false;

        private List<FriendsBaseInfo> FriendsData = new List<FriendsBaseInfo>();

        /// <summary>
        /// Starts as a cleared FriendsBaseInfo rather than null, so GetCurClickFriendData returns
        /// an object before any friend is tapped.
        /// </summary>
        FriendsBaseInfo _friendsBaseInfoTemp = new FriendsBaseInfo();

        public FriendsListDataModel()
        {

        }

        public void Clear()
        {
            // The tapped friend and the delete state are kept.
            _isAllFriends = false;
            FriendsData.Clear();
        }

        public void AddFriendsData(List<FriendsBaseInfo> data)
        {
            // data must not be null; its items are appended in order after earlier pages.
            for (int i = 0; i < data.Count; i++)
            {
                FriendsData.Add(data[i]);
            }
        }

        public FriendsBaseInfo GetCurFriendData(int nIndex)
        {
            // An index outside 0 to GetFriendsCount()-1 throws ArgumentOutOfRangeException, unlike
            // the message model, which returns null.
            return FriendsData[nIndex];
        }

        public void SetTotalFriendsState(bool isAllFriends)
        {
            _isAllFriends = isAllFriends;
        }

        public bool GetTotalFriendsState()
        {
            return _isAllFriends;
        }

        public int GetFriendsCount()
        {
            return FriendsData.Count;
        }

        /// <summary>
        /// 设置当前点击的好友
        /// </summary>
        /// <param name="_friendsBaseInfo"></param>
        public void SetCurClickFriendData(FriendsBaseInfo _friendsBaseInfo)
        {
            _friendsBaseInfoTemp = _friendsBaseInfo;
        }
        /// <summary>
        /// 获取当前点击的好友
        /// </summary>
        /// <returns></returns>
        public FriendsBaseInfo GetCurClickFriendData()
        {
            return _friendsBaseInfoTemp;
        }

        public List<FriendsBaseInfo> GetFriendsInfo()
        {
            // Returns the live list, not a copy.
            return FriendsData;
        }

        public void DeleteFriend(ulong deletedUserId)
        {
            if(null == FriendsData)
            {
                return;
            }

            int removeIndex = -1;
            // Only the first friend with the id is removed; an unknown id changes nothing.
            for(int i = 0; i < FriendsData.Count; i++)
            {
                if(FriendsData[i].user_id == deletedUserId)
                {
                    removeIndex = i;
                    break;
                }
            }

            if(removeIndex != -1)
            {
                FriendsData.RemoveAt(removeIndex);
            }
        }
        /// <summary>
        /// 获取自己钱
        /// </summary>
        /// <returns></returns>
        public ulong GetUserTotalchips()
        {
            return GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips;
        }

        /// <summary>
        /// 获取携带钱最小值
        /// </summary>
        /// <returns></returns>
        public ulong GetMinCarryBlind(ulong Blind)
        {
            // Both carry limits come from the room config matched by the blind, and each is 0 when
            // no config matches.
            RoomCfgData cfg = GameCfgMgr.GetInstance().GetRoomCfgByBlind(Blind);
            if(null != cfg)
            {
                return cfg.MinCarryBlind;
            }
            return 0;
        }
        /// <summary>
        /// 获取携带钱最大值
        /// </summary>
        /// <returns></returns>
        public ulong GetMaxCarryBlind(ulong Blind)
        {
            RoomCfgData cfg = GameCfgMgr.GetInstance().GetRoomCfgByBlind(Blind);
            if(null != cfg)
            {
                return cfg.MaxCarryBlind;
            }
            return 0;

        }

        public void SetDeleteState(bool isDeleted)
        {
            this.isDeleted = isDeleted;
        }

        public bool GetDeleteState()
        {
            return isDeleted ;
        }
    }
}
