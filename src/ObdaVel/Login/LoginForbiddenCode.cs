/*
 * Lists why a login is blocked or must switch between Facebook and visitor login.
 */
namespace ObdaVel.Login
{
	public enum LoginForbiddenCode
	{
		None,
		ServerMaintain,
		FbFailedNeedTryVisitor,
		VisitorFailedNeedTryFb,
	}
}
