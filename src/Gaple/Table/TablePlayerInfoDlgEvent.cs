
/*
 * Lists player info dialog events numbered 0 to 13 in order: open and close commands, Event_
 * notices for query, friend and prop results, and CMD_ requests and button callbacks.
 */
namespace Gaple.Table
{
    public enum TablePlayerInfoDlgEvent
    {
        CMD_Open_View = 0,
        CMD_Close_View,
        Event_Update_Prop_Use_Chips,
        Event_Query_PlayerInfo_Response,
        Event_Query_PlayerInfo_Failed,
        Event_Query_PlayerInfo_Parse_Finish,
        CMD_Request_User_Info,
        Event_Add_Friend_Response,
        Event_Use_Prop_Response, 
        CMD_Show_Playerinfo_Dlg,
        CMD_Add_Friend_Btn_Callback,
        CMD_Prop_Btn_Callback,
        CMD_Request_Add_Friend,
        CMD_Request_User_Prop
    }
}
