/*
 * Keeps the logged-in user's session state in one lazily created singleton: the token, the
 * profile, hosts, last table, room and desk types, and upgrade, bankrupt and recovery data.
 * SetGGToken and SetUserInfo both send the current user id, type and token to HttpClientHelper.
 * Whichever of the two runs last sends the complete pair.
 */
using ObdaVel.Personal;
using ObdaVel.Json;
using ObdaVel.Http;
using UnityEngine;

namespace ObdaVel.Public
{
    /// <summary>
    /// All state is per instance, but GetInstance gives every caller the same instance.
    /// </summary>
    public class GlobalUserBaseInfo
    {
        private bool _isTokenRecved;
        private string _GGToken = string.Empty;
        private UserBaseInfo _userInfo = new UserBaseInfo();

        /// <summary>
        /// Lazy creation with no lock.
        /// </summary>
        public static GlobalUserBaseInfo GetInstance()
        {
            if (_instance == null)
            {
                _instance = new GlobalUserBaseInfo();
            }
            return _instance;
        }

        private static GlobalUserBaseInfo _instance = null;

        private string _dcHost = string.Empty;

        private int _lastTableId = 0;
        private ulong _lastTableBlind = 0;

        private string _lastGameHost = string.Empty;

        private Room_Type _roomType = Room_Type.Primary_Room;

        private Desk_Type m_deskType;

        private UpgradeData m_upgradeData = new UpgradeData();

        private BankruptData bankruptData = new BankruptData();

        /// <summary>
        /// Clears the profile in place, so any code holding the object from GetUserInfo sees the
        /// cleared values. Desk type, upgrade data, bankrupt data, the recovery code and the
        /// upgrade flag are not reset.
        /// </summary>
        public void ClearUserInfo() {
            _GGToken = string.Empty;
            _isTokenRecved = false;
            if (null != _userInfo)
            {
                _userInfo.Clear();
            }
            _dcHost = string.Empty;

            _lastTableId = 0;
            _lastTableBlind = 0;

            _lastGameHost = string.Empty;

            _roomType = Room_Type.Primary_Room;

        }
        public string GetGGToken()
        {
            return _GGToken;
        }

        public void SetGGToken(string token)
        {
            _GGToken = token;

            // Sends the current _userInfo with the new token. If SetUserInfo has not run yet, the
            // id is still 0.
            HttpClientHelper.SetUserInfo(new HttpClientHelper.UserInfo { userId = _userInfo.userID,
                user_type = (int)_userInfo.userType, token = _GGToken });
        }

        public void SetTokenRecved(bool bRecved)
        {
            _isTokenRecved = bRecved;
        }

        public bool IsTokenRecved()
        {
            return _isTokenRecved;
        }
            
        public UserBaseInfo GetUserInfo()
        {
            return _userInfo;
        }

        /// <summary>
        /// Clears the upgrade flag before replacing the profile. info must be non-null, because the
        /// next lines read its id and type.
        /// </summary>
        public void SetUserInfo(UserBaseInfo info)
        {
            SetUpgradeState(false);
            _userInfo = info;

            HttpClientHelper.SetUserInfo(new HttpClientHelper.UserInfo { userId = _userInfo.userID,
                user_type = (int)_userInfo.userType, token = _GGToken });
        }

		public void SetDcHost(string host) {
			this._dcHost = host;
		}
		public string GetDcHost() {
			return this._dcHost;
		}

        public void SetLastTableId(int id)
        {
            _lastTableId = id;
        }
        public int GetLastTableId()
        {
            return _lastTableId;
        }

        public ulong GetLastTableBlind()
        {
            return _lastTableBlind;
        }

        public void SetLastTableBlind(ulong blind)
        {
            _lastTableBlind = blind;
        }

        public void SetLastGameHost(string host)
        {
            _lastGameHost = host;
        }

        public string GetLastGameHost()
        {
            return _lastGameHost;
        }

        public void SetRoomType(Room_Type type)
        {
            _roomType = type;
        }

        public Room_Type GetRoomType()
        {
            return _roomType;
        }

        public void SetDeskType(Desk_Type type)
        {
            m_deskType = type;
        }

        public Desk_Type GetDeskType()
        {
            return m_deskType;
        }

        public UpgradeData GetUpgradeData()
        {
            return m_upgradeData;
        }

        public void SetUpgradeData(UpgradeData data)
        {
            m_upgradeData = data;
        }

        /// <summary>
        /// A newLevel outside 1 to 30 is logged and gives false without changing the flag.
        /// Otherwise the flag is set once newLevel is above userLevel, and then it stays set. For
        /// example, newLevel 5 with userLevel 4 gives true. It still gives true after userLevel
        /// reaches 5, until SetUpgradeState(false) or SetUserInfo clears it.
        /// </summary>
        public bool GetUpgradeState()
        {
            if (m_upgradeData.newLevel <= 0 || m_upgradeData.newLevel > 30)
            {
                Gaple.TFDebugLog.Error("GlobalUserInfo:GetUpgradeState,newLevel is invalid!");
                return false;
            }
            if(m_upgradeData.newLevel > _userInfo.userLevel)
            {
                bUpgrade = true;
            }
            return bUpgrade;
        }

        public void SetUpgradeState(bool bUpgrade)
        {
            this.bUpgrade = bUpgrade;
        }

        public void SetBankruptData(BankruptData bt)
        {
            this.bankruptData = bt;
        }

        public BankruptData GetBankruptData()
        {
            return bankruptData;
        }
        //恢复逻辑，1表示原路径找出问题，重新进大厅，2表示找确定原路径无法恢复，重新进登录
        private int _recover_host = 0;
        public void SetRecoverHostCode(int recoverHost) {
            this._recover_host = recoverHost;
        }
        public int GetRecoverHostCode() {
            return this._recover_host;
        }
        #region 新辅助函数
        /// <summary>
        /// Set only by GetUpgradeState and SetUpgradeState.
        /// </summary>
        private bool bUpgrade = false;
        #endregion
    }

    #region 升级数据
    /// <summary>
    /// Starts with newLevel 1 and all other values 0, so GetUpgradeState on a fresh instance
    /// returns false against any userLevel of 1 or more.
    /// </summary>
    public class UpgradeData
    {
        public uint userId;
        public int newLevel = 1;
        public ulong currentExp;
        public ulong upgradeExp;
        public long awardChips;
        public UpgradeData()
        {
            userId = 0;
            newLevel = 1;
            currentExp = 0;
            upgradeExp = 0;
            awardChips = 0;
        }
    }

    public class BankruptData
    {
        public int m_bankruptTimes;
        public long m_reliefChips;
        public int m_awardTimes;
        public bool bLessMinChip;//true 表示破产玩家身上的钱小于当前场次入场费的最小倍数   false 反之
        public ulong m_bankruptBlind;
        public BankruptData()
        {
            m_bankruptTimes = 0;
            m_reliefChips = 0;
            m_awardTimes = 0;
            bLessMinChip = false;
            m_bankruptBlind = 0;
        }
    }
    #endregion

}
