
/*
 * Lists message center events with explicit ids 500 to 507; CMD_Check_Red_Point 505 is declared
 * after CMD_Close_View 506.
 */
namespace Gaple.Table
{
    public enum MessageCenterEvent
    {
		Event_Update_View = 500,
		Event_Update_Del_After = 501,
		Event_Open_View = 502,
		CMD_Msg_Request = 503,
		CMD_Update_Del_Type = 504,
		CMD_Close_View = 506,
		CMD_Check_Red_Point = 505,
		EVENT_SHOW_DATA_LOADING = 507,
    }

}
