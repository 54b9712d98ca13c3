namespace ObdaVel.Login
{
	/// <summary>
	/// Request 请求登录 Commond 引导完整登录流程: 游戏配置文件，登录，领取奖励信息，检查array
	/// </summary>
	public interface IRequestLoginCommand
	{
		/// <summary>
		/// Init and DoClear should be paired, so one command's state does not carry over into the
		/// next login.
		/// </summary>
		void Init(string name);
		
		void DoClear();
    }
}
