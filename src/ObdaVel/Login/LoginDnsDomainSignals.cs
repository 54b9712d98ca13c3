/*
 * Defines the disaster-recovery events and a response code that is NONE, SUCCESS or FAIL.
 */
namespace ObdaVel.Login
{
	public enum LoginDnsDomainEvent
	{
		CMD_SHOW_DISASTER_RECOVERY_VIEW,		// 显示容灾界面
		EVENT_DISASTER_RECOVERY_RESPONSE,		// 容灾请求响应
	}

	public enum LoginDnsDomainResponseCode
	{
		NONE,
		SUCCESS,
		FAIL,
	}
}
