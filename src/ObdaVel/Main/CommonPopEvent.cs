/*
 * Commands from common popups: auto-ready for the next game, leave the room, change table.
 */
namespace ObdaVel.Main
{
	public enum CommonPopEvent
	{
		CMD_AutoStandUpNextGame_Event, //自动准备下一局命令
		CMD_Apply_Quit_Room_Event,
		CMD_Apply_Change_Table_Event
	}
}
