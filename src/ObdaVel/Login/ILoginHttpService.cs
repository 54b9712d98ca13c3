/*
 * Extends IHttpService with the login requests: visitor and Facebook login, game config, game
 * switches and login award info.
 */
using ObdaVel.Public;

namespace ObdaVel.Login
{
	public interface ILoginHttpService: IHttpService
	{
		// 请求游客登录
		void RequestVistorLogin();
		
		// 请求游戏配置
		void RequestGameCfg();
		
		// 请求游戏开关
		void RequestGameSwitch();

		// 请求FB登录
		void RequestFBLogin(UserLoginInfo userInfo);
		
		// 登录领取奖励
		void RequestLoginAwardInfo();
	}
}
