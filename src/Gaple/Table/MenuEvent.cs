
/*
 * Lists menu events numbered 0 to 5: an immediate stand-up, closing the list, then four button
 * clicks.
 */
namespace Gaple.Table
{
    public enum MenuEvent
    {
        Stand_Up_Now_Event = 0,
        Close_List_Event,
        Send_Click_Return_Btn_Event,
        Send_Click_Change_Table_Btn_Event, 
        Send_Click_Stand_Up_Btn_Event, 
        Send_Click_Help_Btn_Event
    }
}
