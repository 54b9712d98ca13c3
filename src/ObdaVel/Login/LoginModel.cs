/*
 * Holds the login state that the injected ILoginModel singleton shares between commands. It
 * records whether the game config and award info have arrived, how many login attempts were made,
 * whether the pre-login and login requests have completed, the forbidden-login code and message,
 * the new-version tips flag, and the last login details. UserLoginInfo is a plain record of the
 * account used to log in. The model does no work itself; for example, ShowStopServiceCommand reads
 * ForbiddenCode and ForbiddenLoginMessage from it.
 */
using ObdaVel.Public;
using ObdaVel.GameCfg;
using UnityEngine;

namespace ObdaVel.Login
{

    /// <summary>
    /// 用户登录的信息
    /// </summary>
    public class UserLoginInfo
    {
        public UserAccountType UserType;

        public string AccountId;

        public string Password;

        public string Name;

        public UserSex Sex;

        public string Email;

        /// <summary>
        /// FaceBook:头像URL
        /// </summary>
        public string ImageUrl;

        /// <summary>
        /// Calling Reset here makes a new instance identical to a reset one, so no string field
        /// starts out null.
        /// </summary>
        public UserLoginInfo()
        {
            Reset();
        }

        /// <summary>
        /// Clears every field back to defaults: an invalid account type, Female, and empty strings
        /// rather than nulls. Callers can therefore use string members without null checks.
        /// </summary>
        public void Reset()
        {
            UserType = UserAccountType.USER_TYPE_INVALID;
            AccountId = string.Empty;
            Password = string.Empty;
            Name = string.Empty;
            Sex = UserSex.Female;
            Email = string.Empty;
            ImageUrl = string.Empty;
        }
    }

    public class LoginModel : ILoginModel
    {
        #region 给接口服务返回的请求结果
        private bool _isGameCfgRcved = false;

        private bool _isAwardInfoRcved = false;
        #endregion

        #region 记录游戏中的相关用户记录信息
        /// <summary>
        /// 玩家上一次在线信息
        /// </summary>
        private UserActivityStatus _lastOnlineState;
        #endregion

        #region 登录相关状态信息
        /// <summary>
        /// 登录已经尝试的次数
        /// </summary>
        private int _loginHasTryTimes = 0;

        /// <summary>
        /// These are public, static and writable, so every LoginModel shares them and they can be
        /// changed at runtime. Their initial values are 3 attempts, 15.0 seconds and 3.0 seconds.
        /// This class never reads them.
        /// </summary>
        public static int LOGIN_CAN_TRY_TIMES = 3;
        public static float LOGIN_TRY_TIMEOUT_SECONDES = 15.0f;

        public static float LOGIN_CHECK_DISCONNECT_SECONDES = 3.0f;
        #endregion

        #region 登录相关状态信息
        /// <summary>
        /// Fb预登录的请求是否完成
        /// </summary>
        private bool _isFbPreLoginCompleted = true;

        /// <summary>
        /// 登录http是否完成
        /// </summary>
        private bool _isLoginRequestCompleted = true;
        #endregion

        #region 登录的新设计
        /// <summary>
        /// Starts as false and is read and written only through IsNeedAutoLogin.
        /// </summary>
        private bool _autoLogin = false;

        /// <summary>
        /// This object is created once with the model and is never replaced. LastUserLoginInfo has
        /// no setter, so callers change its fields in place or call Reset on it.
        /// </summary>
        private UserLoginInfo _lastUserLoginInfo = new UserLoginInfo();
        #endregion

        #region 关服不让登录
        public LoginForbiddenCode ForbiddenCode { get; set; }

        /// <summary>
        /// 获取请求登录服务地址的信息
        /// </summary>
        public string ForbiddenLoginMessage { get; set; }
        #endregion

        #region 有新的版本tips请求结果
        /// <summary>
        /// 是否需要显示新增版本tips
        /// </summary>
        public bool IsNewVersionTips { get; set; }
        #endregion

        /// <summary>
        /// Both completed flags start as true, so no request counts as pending until a caller sets
        /// one of them to false.
        /// </summary>
        public bool IsLoginRequestCompleted { get => _isLoginRequestCompleted; set => _isLoginRequestCompleted = value; }
        public int LoginHasTryTimes { get => _loginHasTryTimes; set => _loginHasTryTimes = value; }
        public bool IsFbPreLoginCompleted { get => _isFbPreLoginCompleted; set => _isFbPreLoginCompleted = value; }
        public bool IsGameCfgRcved { get => _isGameCfgRcved; set => _isGameCfgRcved = value; }
        public bool IsAwardInfoRcved { get => _isAwardInfoRcved; set => _isAwardInfoRcved = value; }
        public UserActivityStatus LastOnlineState { get => _lastOnlineState; set => _lastOnlineState = value; }
        public UserLoginInfo LastUserLoginInfo { get => _lastUserLoginInfo; }
        public bool IsNeedAutoLogin { get => _autoLogin; set => _autoLogin = value; }
    }
}
