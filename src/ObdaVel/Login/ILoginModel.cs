/*
 * Holds state shared across the login flow: completion flags, a retry counter, the forbidden code
 * and its message, and auto-login and new-version flags.
 */
using ObdaVel.Public;

namespace ObdaVel.Login
{
	/// <summary>
	/// 存储登录过程中的相关数据
	/// </summary>
	public interface ILoginModel
	{
		// 是否完整登录至少请求一次
		bool IsLoginRequestCompleted { get; set; }

		// FB 快速登陆，或游客登录, 登陆错误次数
		int LoginHasTryTimes { get; set; }
		
		// 更新OfflineActivityInfo时候为false、游戏配置返回、换完皮肤之后为true
		bool IsGameCfgRcved { get; set; }
		
		// 获得登录奖励的领取信息
		bool IsAwardInfoRcved { get; set; }
		
		// FB预登陆是否完成
		bool IsFbPreLoginCompleted { get; set; }
		
		// 玩家上次登录时候的状态
		UserActivityStatus LastOnlineState { get; set; }
		
		// 是否被FB预登录返回设置，影响登录之后的流程
		LoginForbiddenCode ForbiddenCode { get; set; }
		
		// 需要toast出来的提示
		string ForbiddenLoginMessage { get; set; }
		
		// 是否需要提示新版本到商店
		bool IsNewVersionTips { get; set; }
				
		/// <summary>
		/// Only a getter is exposed, so callers can read this value but cannot replace it through
		/// this interface.
		/// </summary>
		UserLoginInfo LastUserLoginInfo { get; }
		
		bool IsNeedAutoLogin { get; set; }
	}

}
