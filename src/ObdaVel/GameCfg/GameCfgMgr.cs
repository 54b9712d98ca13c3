/*
 * Holds client-side game settings in one eagerly created shared instance: room configurations,
 * room level titles and several on/off flags. SetRoomCfgInfo receives rooms keyed by blind, keeps
 * that dictionary for direct lookup and also builds a per-level view whose lists are sorted by
 * ascending blind. GetRoomCfgByBlind and GetPropCost read the keyed dictionary, and GetRoomCfgInfo
 * reads the grouped one. Room and title getters return null until their setters have run.
 */
using System;
using System.Collections.Generic;
using Gaple;

namespace ObdaVel.GameCfg
{
    public class GameCfgMgr
    {
        /// <summary>
        /// Orders rooms by Blind ascending and returns 0 for equal blinds; List.Sort is not stable,
        /// so rooms with the same blind have no fixed order after sorting.
        /// </summary>
        public class RoomComparer : IComparer<RoomCfgData>
        {
            public int Compare(RoomCfgData x, RoomCfgData y)
            {
                if (x.Blind == y.Blind)
                {
                    return 0;
                }
                else if (x.Blind < y.Blind)
                {
                    return -1;
                }
                return 1;
            }
        }

        private static readonly GameCfgMgr _instance = new GameCfgMgr();
        public static GameCfgMgr GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Rooms grouped by level, each list sorted by Blind; SetRoomCfgInfo rebuilds it as a
        /// whole.
        /// </summary>
        private Dictionary<RoomLevel, List<RoomCfgData>> _roomCfgInfo;
        /// <summary>
        /// The dictionary passed to SetRoomCfgInfo, held by reference; lookups use its keys, not
        /// the Blind fields inside the values.
        /// </summary>
        private Dictionary<ulong, RoomCfgData> _originalRoomCfg;
        //房间等级中文名字
        private Dictionary<RoomLevel, string> _roomLevelTitles;

        private List<PropCostData> _roomUsePropCost;

        /// <summary>
        /// Convert.ToUInt64 throws OverflowException for a negative blind, so blind must be &gt;=
        /// 0. An unknown blind, missing prop data or an unpriced type all yield 0, so 0 does not
        /// tell a free prop from an unconfigured one.
        /// </summary>
        public ulong GetPropCost(PropType type, long blind)
        {
            ulong nCost = 0;

            RoomCfgData data = GetRoomCfgByBlind(Convert.ToUInt64(blind));

            if (data == null)
            {
                return 0;
            }

            PropCostData costData = data.propData;

            if (costData == null)
            {
                return 0;
            }

            if (costData.dicPropCostInfo.TryGetValue(type, out nCost))
            {
                return nCost;
            }

            return 0;
        }

        public Dictionary<RoomLevel, List<RoomCfgData>> GetRoomCfgInfo()
        {
            return _roomCfgInfo;
        }

        public RoomCfgData GetRoomCfgByBlind(ulong blind)
        {
            // Returns null before SetRoomCfgInfo has run or when no room has this key.
            if (_originalRoomCfg != null && _originalRoomCfg.ContainsKey(blind))
            {
                return _originalRoomCfg[blind];
            }

            return null;
        }

        public void SetRoomCfgInfo(Dictionary<ulong, RoomCfgData> infos)
        {
            _originalRoomCfg = infos;

            // Collects the distinct levels first, so each level gets exactly one list.
            HashSet<RoomLevel> roomLevels = new HashSet<RoomLevel>();
            foreach (KeyValuePair<ulong, RoomCfgData> item in infos)
            {
                roomLevels.Add(item.Value.Level);
            }

            Dictionary<RoomLevel, List<RoomCfgData>> convert = new Dictionary<RoomLevel, List<RoomCfgData>>();
            foreach (RoomLevel level in roomLevels)
            {
                List<RoomCfgData> list = new List<RoomCfgData>();
                convert.Add(level, list);
            }

            // Scans every room once per level, then sorts: level-1 rooms with blinds 200 and 50
            // end up as [50, 200].
            foreach (RoomLevel level in roomLevels)
            {
                foreach (KeyValuePair<ulong, RoomCfgData> item in infos)
                {
                    if (item.Value.Level == level)
                    {
                        convert[level].Add(item.Value);
                    }
                }
                convert[level].Sort(new RoomComparer());
            }

            // The new grouping replaces the old one only after it is fully built.
            _roomCfgInfo = convert;
        }

        public void SetRoomLevelTitle(Dictionary<RoomLevel, string> roomTitles)
        {
            _roomLevelTitles = roomTitles;
        }

        public Dictionary<RoomLevel, string> GetRoomLevelTitle()
        {
            return _roomLevelTitles;
        }

        //是否开启活动红点
        private bool m_bIsActRedPointSwitch;

        public bool IsActRedPointSwtich()
        {
            return m_bIsActRedPointSwitch;
        }

        public void SetActRedPointSwtich(bool value)
        {
            m_bIsActRedPointSwitch = value;
        }

        //是否已拿过礼包记录
        private bool m_bIsRegistPacks = false;

        public bool IsRegistPacks
        {
            get { return m_bIsRegistPacks; }
            set { m_bIsRegistPacks = value; }
        }

        //是否显示离线活动入口
        private bool m_bIsShowOfflineActivity;

        public bool IsShowOfflineActivity
        {
            get { return m_bIsShowOfflineActivity; }
            set { m_bIsShowOfflineActivity = value; }
        }

        /// <summary>
        /// Stays 2 until SetPayLevelLimit runs.
        /// </summary>
        private int m_nPayLevelLimit = 2;

        public int GetPayLevelLimit()
        {
            return m_nPayLevelLimit;
        }


        public void SetPayLevelLimit(int nLevel)
        {
            m_nPayLevelLimit = nLevel;
        }

    }
}
