namespace GG_SystemCmd
{
	/// <summary>
	/// Session events as the table service reads them from a message's command type. The session
	/// reports them under the GG_EnumSystemCmd commands, so each value is that command's number.
	/// </summary>
	public enum GG_EnumSessionResult
	{
		GG_EnumSessionOpen = (int)GG_EnumSystemCmd.GG_CMD_SESSION_OPEN,
		GG_EnumSessionClosed = (int)GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE,
		GG_EnumConnectFail = (int)GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED,
		GG_EnumSessionReopen = (int)GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN
	}
}
