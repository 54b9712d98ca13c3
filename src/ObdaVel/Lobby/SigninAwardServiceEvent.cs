/*
 * Names the two events the sign-in award service raises.
 */
namespace ObdaVel.Lobby
{
	public enum SigninAwardServiceEvent
	{
		EVENT_RETURN_USER_SIGN_IN_INFO,									// 签到奖励信息
		EVENT_RETURN_GET_SIGN_AWARD_RES,								// 签到结果信息
	}
}
