namespace ObdaVel.Login
{
	/// <summary>
	/// 登录存粹作为一个动作的过程
	/// </summary>
	public enum LoginEvent
	{
		// 服务器维护
		CMD_SHOW_STOP_SERVICE_VIEW,				
		
		// 登录流程				EVENT_FB_LOGIN_SUCCESS 						是登录服务器成功，不属于就算流程的成功 
		EVENT_USER_BASE_LOGIN_SUCCESS,			// 账户登陆是否成功，            具有算法验证（账号基本信息）
		/// <summary>
		/// Raised whenever the server returns success, even if the response carries an error code.
		/// Check the code before treating the login as complete.
		/// </summary>
		EVENT_LOGIN_SUCCESS,					// 是否真的成功从服务器返回成功，  不管是否有错误码
		/// <summary>
		/// Raised when the server reports failure. No algorithm check is applied to this path.
		/// </summary>
		EVENT_LOGIN_FAILED, 					// 是否服务器返回了失败			无算法验证 						
		
		// 这个两个事件是用户信息比较确实完整了
		EVENT_USER_BASEINFO_PARSE_COMPLETE,		// 在本模块解析完 collect_fb_login_time 后发生改事件
		
		// 顺序发生，但也可以理解为解析完UserContext之后将里面的数据删除

		// 游戏cfgr
		EVENT_GAME_CFG_PARSE_COMPLETE,			//  游戏配置文件解析完成
		
		// 游戏获奖配置
		EVENT_AWARD_INFO_BY_LOGIN_PARSE_COMPLETE, // 获得登录奖励解析完毕
		
		EVENT_SET_LOGIN_BTN_VISIBLE,
	}
}
