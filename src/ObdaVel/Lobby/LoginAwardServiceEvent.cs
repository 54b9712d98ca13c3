/*
 * Two event keys, numbered 0 and 1 by declaration order.
 */
namespace ObdaVel.Lobby
{
    public enum LoginAwardServiceEvent
    {
        EVENT_RETURN_LOGIN_AWARD_INFO,									// 登录奖励信息
        EVENT_GET_AWARD,												// 领取结果
    }
}
