namespace ObdaVel.Login
{
	/// <summary>
	/// 建议解析模块同请求分割开来 命名为 parse
	/// </summary>
	public enum LoginServiceEvent
	{
		/// <summary>
		/// These are the raw response events. Parsing is kept separate from the requests.
		/// </summary>
		EVENT_USER_LOGIN_RESPONSE,			// 玩家登陆响应
		EVENT_GAME_CFG_RESPONSE,			//  下载游戏配置响应
		EVENT_GAME_SWITCH_RESPONSE,			//  下载游戏开关响应
		EVENT_GAME_LOGINAWARD_RESPONSE,		//  下载登陆奖励响应
	}
}
