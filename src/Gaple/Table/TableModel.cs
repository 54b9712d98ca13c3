/*
 * Holds the client-side state of one card table: room and timing settings, the seated players and
 * the players in the current hand (both keyed by user id), a scoring flag per local position, and
 * post-game lists of scoring and standing players. Server seat ids become local position ids by
 * rotating around the seat stored with SetFirstSeatId, so that seat must be set before seat and
 * position conversions give the intended results. Lookups by user id go through the seated-player
 * dictionary. The local user is found through the injected userBaseInfo. Carry limits are read
 * from the global room configuration using the current room's blind. ClearTableModel empties the
 * per-hand player and scoring state but leaves room, time, dealer and seat settings untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GG_GameMsg;
using ObdaVel.GameCfg;
using strange.extensions.injector.impl;
using ObdaVel.Table.Rummy;

namespace Gaple.Table
{
    public class TableModel : ITableModel
    {
        private RoomInfo                             m_roomInfo;
        private TimeConfig                           m_timeConfig;
        /// <summary>
        /// Seated players keyed by user id. Each UserInfo's idInTable holds the server seat id that
        /// the seat lookups below read.
        /// </summary>
        private Dictionary<int, UserInfo>            m_players;
        /// <summary>
        /// Players taking part in the current hand, keyed by user id. The setters refill this one
        /// instance rather than replace it.
        /// </summary>
        private Dictionary<int, UserInfo>            m_joinGamePlayers = new Dictionary<int, UserInfo>();
        /// <summary>
        /// Server seat id shown at local position 0. It stays 0 until SetFirstSeatId is called, and
        /// while it is 0, position ids equal seat ids.
        /// </summary>
        private int                                  m_firstSeatid;
        private bool                                 m_bIsShowSeatHilightTips = false;
        /// <summary>
        /// GetLastDealerPosId returns -1 until SetLastDealerPosId is called.
        /// </summary>
        private int                                  m_lastDealerPosId = -1;
        /// <summary>
        /// Scoring flag per local position id, sized 5 in the constructor. Position ids outside
        /// that range read as false.
        /// </summary>
        private bool[]                               _isPlayerScoring;
        private List<int>                            _lastScoringPlayers;
        private List<int>                            _standupPlayersFollowGameOver;
        private int                                  m_dropRatioBeforeDrawn = 20;
        private int                                  m_dropRatioAfterDrawn = 40;
        private bool                                 m_bIsCheckPostFailed  = false;
        private long                                 m_minCarry;

        /// <summary>
        /// Supplies the local user's id and chips. IsMyselfSitdown and GetUserTotalChips need it
        /// injected before they are used.
        /// </summary>
        [Inject] public IUserBaseInfoModel           userBaseInfo { get; set; }
        public int          DropRatioBeforeDrawn     { get { return m_dropRatioBeforeDrawn; } set { m_dropRatioBeforeDrawn = value; } }
        public int          DropRatioAfterDrawn      { get { return m_dropRatioAfterDrawn; } set { m_dropRatioAfterDrawn = value; } }
        public TableModel()
        {
            m_roomInfo                      = new RoomInfo();
            m_timeConfig                    = new TimeConfig();
            m_players                       = new Dictionary<int, UserInfo>();
            _isPlayerScoring                = new bool[5];
            _lastScoringPlayers             = new List<int>();
            _standupPlayersFollowGameOver   = new List<int>();
        }

        /// <summary>
        /// Both dictionaries are cleared in place rather than replaced, so any reference earlier
        /// returned by GetPlayers or GetJoinGamePlayers sees the empty state.
        /// </summary>
        public void ClearTableModel()
        {
            if(m_players != null)
            {
                m_players.Clear();
            }

            if(m_joinGamePlayers != null)
            {
                m_joinGamePlayers.Clear();
            }

            ClearPlayersScoring();
            ClearLastScoringPlayers();
            ClearStandupPlayersFollowGameOver();
        }

        public RoomInfo GetRoomInfo()
        {
            return m_roomInfo;
        }
        public void SetRoomInfo(RoomInfo info)
        {
            m_roomInfo = info;
        }
        public TimeConfig GetTimeConfig()
        {
            return m_timeConfig;
        }
        public void SetTimeConfig(TimeConfig cfg)
        {
            m_timeConfig = cfg;
        }
        public int GetLastDealerPosId()
        {
            return m_lastDealerPosId;
        }
        public void SetLastDealerPosId(int posId)
        {
            m_lastDealerPosId = posId;
        }
        public Dictionary<int, UserInfo> GetPlayers()
        {
            return m_players;
        }
        /// <summary>
        /// Copies the entries into the existing dictionary instead of keeping the caller's
        /// instance. Later changes to the argument do not leak in, and earlier references from
        /// GetPlayers stay current. A null argument is ignored and leaves the old players in place.
        /// </summary>
        public void SetPlayers(Dictionary<int, UserInfo> players)
        {
            if( null == players )
            { 
                return;
            }

            if (null == m_players)
            {
                m_players = new Dictionary<int, UserInfo>(players);
                return;
            }

            // Dictionary does not override Equals, so this is a reference check. Passing the
            // model's own dictionary back returns here, which matters because the Clear below
            // would otherwise empty the source before copying from it.
            if (m_players.Equals(players)) 
            { 
                return;
            }

            m_players.Clear();

            List<int> keys = new List<int>(players.Keys);
            foreach (var key in keys)
            {
                m_players.Add(key, players[key]);
            }
        }
        public Dictionary<int, UserInfo> GetJoinGamePlayers()
        {
            return m_joinGamePlayers;
        }
        /// <summary>
        /// Refills the current hand's player dictionary from the argument. Null input is ignored,
        /// and passing the same instance returns early for the same reason as in SetPlayers.
        /// </summary>
        public void SetJoinGamePlayers(Dictionary<int, UserInfo> joinGamePlayers)
        {
            if (joinGamePlayers == null)
            {
                return;
            }

            if (m_joinGamePlayers == null)
            {
                m_joinGamePlayers = new Dictionary<int, UserInfo>(joinGamePlayers);

                List<int> keys = new List<int>(joinGamePlayers.Keys);
                foreach (var key in keys)
                {
                    m_joinGamePlayers.Add(key, joinGamePlayers[key]);
                }
            }
            else
            {
                if (m_joinGamePlayers.Equals(joinGamePlayers))
                {
                    return;
                }

                // Clears before copying so that players from the previous hand do not remain.
                ClearLastJoinGamePlayerInfo();

                List<int> keys = new List<int>(joinGamePlayers.Keys);

                foreach(var key in keys)
                {
                    m_joinGamePlayers.Add(key, joinGamePlayers[key]);
                }
            }
        }
        /// <summary>
        /// 清除上一局的游戏玩家信息
        /// </summary>
        public void ClearLastJoinGamePlayerInfo()
        {
            if(m_joinGamePlayers == null)
            {
                return;
            }

            m_joinGamePlayers.Clear();
        }
        /// <summary>
        /// 更新本局游戏玩家的奖励筹码信息
        /// </summary>
        public void UpdateJoinGamePlayInfo(int userId, UserInfo info)
        {
            if(m_joinGamePlayers == null)
            {
                return;
            }

            List<int> keys = new List<int>(m_joinGamePlayers.Keys);

            if (keys.Contains(userId))
            {
                m_joinGamePlayers[userId] = info;
            }
        }

        /// <summary>
        /// 某玩家是否处于结算中.
        /// </summary>
        /// <param name="posId"> 处于逻辑自己位置Id下的位置(不是服务器坐下座位Id). </param>
        public bool IsPlayersScoring(int posId)
        { 
            // The bounds checks make any posId below 0, or at or beyond the array length, report
            // false instead of throwing.
            return ( null != _isPlayerScoring ) && posId>=0 && posId<_isPlayerScoring.Length && _isPlayerScoring[posId];
        }
        /// <summary>
        /// 设置某玩家的结算状态.
        /// </summary>
        /// <param name="posId"> 处于逻辑自己位置Id下的位置(不是服务器坐下座位Id). </param>
        /// <param name="bValue"> 是否结算中. </param>
        public void SetPlayersScoring(int posId, bool bValue)
        {
            // Out-of-range position ids are ignored without an error.
            if ( null != _isPlayerScoring && posId >= 0 && posId < _isPlayerScoring.Length )
            { 
               _isPlayerScoring[posId] = bValue;
            }
        }
        /// <summary>
        /// 清空所有玩家的结算状态为false.
        /// </summary>
        public void ClearPlayersScoring()
        { 
            if ( null != _isPlayerScoring && _isPlayerScoring.Length > 0 )
            {
                for (int i = 0; i < _isPlayerScoring.Length; i++)
                { 
                    SetPlayersScoring(i, false);
                }
            }
        }
        /// <summary>
        /// 获取最后结算中的玩家.
        /// </summary>
        /// <returns></returns>
        public List<int> GetLastScoringPlayers()
        {
            return _lastScoringPlayers;
        }
        /// <summary>
        /// 设置最后结算中的玩家.
        /// </summary>
        public void SetLastScoringPlayers(List<int> userIds)
        {
            if (null != userIds && userIds.Count > 0)
            { 
                _lastScoringPlayers = new List<int>(userIds);      
            }
        }
        /// <summary>
        /// 清除最后结算中的玩家.
        /// </summary>
        public void ClearLastScoringPlayers()
        {
            if ( null != _lastScoringPlayers ) 
            { 
                _lastScoringPlayers.Clear();
            }
        }
        /// <summary>
        /// 获取结算状态中可以站起来的玩家.
        /// </summary>
        /// <returns></returns>
        public List<int> GetStandupPlayersFollowGameOver()
        {
            return _standupPlayersFollowGameOver;
        }
        /// <summary>
        /// 设置状态中可以站起来的玩家.
        /// </summary>
        public void SetStandupPlayersFollowGameOver(List<int> userIds)
        {
            if (null != userIds && userIds.Count > 0 )
            { 
                _standupPlayersFollowGameOver = new List<int>(userIds);
            }
        }
        /// <summary>
        /// 清除结算中可以站起来的玩家.
        /// </summary>
        public void ClearStandupPlayersFollowGameOver()
        {
            if ( null != _standupPlayersFollowGameOver ) 
            { 
                _standupPlayersFollowGameOver.Clear(); 
            }
        }
        /// <summary>
        /// 是否检查闲家亮牌失败
        /// </summary>
        /// <returns></returns>
        public bool IsCheckPostFailedPoker()
        {
            return m_bIsCheckPostFailed;
        }
        /// <summary>
        /// 设置是否检查闲家亮牌失败
        /// </summary>
        public void SetCheckPostFailedPoker(bool bIsCheck)
        {
            m_bIsCheckPostFailed = bIsCheck;
        }

        /// <summary>
        /// Rotates a server seat id so that m_firstSeatid becomes position 0. Adding
        /// TABLE_MAX_PLAYER_NUM before the modulo keeps the result non-negative when the seat is
        /// below the first seat. For example, with 5 seats and first seat 3, seat 1 gives (1 - 3 +
        /// 5) % 5 = 3. Negative seat ids return -1.
        /// </summary>
        public int GetPosIdBySeatId(int seatid)
        { 
            if ( seatid < 0 )
            { 
                return -1;
            }

            return (seatid - m_firstSeatid + TableDefines.TABLE_MAX_PLAYER_NUM) % TableDefines.TABLE_MAX_PLAYER_NUM;
        }

        /// <summary>
        /// Inverse of GetPosIdBySeatId. With 5 seats and first seat 3, position 3 gives (3 + 3 + 5)
        /// % 5 = 1, recovering the seat from that example. Negative position ids return -1.
        /// </summary>
        public int GetSeatIdByPosId(int posId)
        {
            if (posId < 0)
            {
                return -1;
            }

            return (posId + m_firstSeatid + TableDefines.TABLE_MAX_PLAYER_NUM) % TableDefines.TABLE_MAX_PLAYER_NUM;
        }
        
        /// <summary>
        /// Finds the user's seat through the seated-player dictionary, then applies the same
        /// rotation as GetPosIdBySeatId. A user who is not seated gives -1.
        /// </summary>
        public int GetPosIdByUserId(int userId)
        { 
            //玩家userId坐下的座位.
            int userSeatid = GetSeatIdByUserId(userId);
            if ( userSeatid < 0 )
            { 
                return -1;
            }

            //玩家坐下位置和第一个座位的差值.
            return (userSeatid - m_firstSeatid + TableDefines.TABLE_MAX_PLAYER_NUM) % TableDefines.TABLE_MAX_PLAYER_NUM;
        }
        /// <summary>
        /// Returns the seat id stored in the player's UserInfo, or -1 when the user is absent or
        /// mapped to null.
        /// </summary>
        public int GetSeatIdByUserId(int userId)
        { 
            UserInfo outValue = null;
            bool bGetUserInfo = m_players.TryGetValue(userId, out outValue);
            if(bGetUserInfo && outValue != null)
            {
                return outValue.idInTable;
            }

            return -1;
        }

        /// <summary>
        /// Scans the seated players in order and returns the key of the first whose idInTable
        /// matches. Unlike the other lookups, a miss or an empty table returns 0, not -1.
        /// </summary>
        public int GetUserIdBySeatId(int seatId)
        {
            if ( null == m_players || m_players.Count <= 0 ) { return 0; }

            var iter = m_players.GetEnumerator();
            while(iter.MoveNext())
            { 
                var data = iter.Current.Value;
                if ( data.idInTable == seatId )
                { 
                    return iter.Current.Key;
                }
            }
            return 0;
        }
        public void SetFirstSeatId(int seatid)
        { 
            m_firstSeatid = seatid; 
        }
        /// <summary>
        /// True when the local user's id is one of the seated players' keys. An empty table gives
        /// false.
        /// </summary>
        public bool IsMyselfSitdown()
        {
            bool ret    = false;
            var iter    = m_players.GetEnumerator();
            while(iter.MoveNext())
            {
                if (userBaseInfo.GetUserId() == iter.Current.Key)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        public void SetMinCarray(long minCarry)
        {
            m_minCarry = minCarry;        
        }
        /// <summary>
        /// Looks up the room configuration for the current room's blind and returns its minimum
        /// carry value, or 0 when no configuration matches.
        /// </summary>
        public ulong GetMinCarryBlind()
        {
            RoomCfgData roomInfoData = GameCfgMgr.GetInstance().GetRoomCfgByBlind(Convert.ToUInt64(m_roomInfo.Blind));
            if (roomInfoData == null)
            {
                return 0;
            }

            return roomInfoData.MinCarryBlind;
        }
        /// <summary>
        /// Reads the first entry of the Level_1 room list. The configuration must contain a Level_1
        /// key, because the dictionary indexer throws otherwise. An empty list or a null first
        /// entry gives 0.
        /// </summary>
        public ulong GetSmallestMinCarryBlind()
        {
            Dictionary<RoomLevel, List<RoomCfgData>> roomInfo = GameCfgMgr.GetInstance().GetRoomCfgInfo();
            List<RoomCfgData> LevelRoomList_1 = roomInfo[RoomLevel.Level_1];
            if (LevelRoomList_1.Count == 0)
            {
                return 0;
            }

            if (LevelRoomList_1[0] == null)
            {
                return 0;
            }

            return LevelRoomList_1[0].MinCarryBlind;
        }
        /// <summary>
        /// Uses the same blind lookup as GetMinCarryBlind and returns the maximum carry value, or 0
        /// when no configuration matches.
        /// </summary>
        public ulong GetMaxCarryBlind()
        {
            RoomCfgData roomInfoData = GameCfgMgr.GetInstance().GetRoomCfgByBlind(Convert.ToUInt64(m_roomInfo.Blind));
            if (roomInfoData == null)
            {
                return 0;
            }

            return roomInfoData.MaxCarryBlind;
        }
        /// <summary>
        /// Reads the local user's total chips through the injected user info, not from the table's
        /// player data.
        /// </summary>
        public ulong GetUserTotalChips()
        {
            return userBaseInfo.GetUserChips();
        }
        public void SetShowSeatHilightTips(bool bIsShow)
        { 
            m_bIsShowSeatHilightTips = bIsShow;
        }
        public bool IsShowSeatHilightTips()
        {
            return m_bIsShowSeatHilightTips;
        }
    }
}
