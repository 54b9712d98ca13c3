/*
 * String keys for events that ask the service layer to send requests such as seat, stand-up, room
 * change, quitting, posting, auto-stand-up and closing the final report.
 */
namespace Gaple.Table
{
    public class ServiceEvent
    {
        /// <summary>
        /// The first six keys are static fields, not consts, so unlike the rest they are read at
        /// run time and cannot serve as case labels in a switch.
        /// </summary>
        public static string Send_Apply_Seat_Event = "Send_Apply_Seat_Event";
        public static string Send_Apply_Standup_Event = "Send_Apply_Standup_Event";
        public static string Send_Apply_ChangeRoom_Event = "Send_Apply_ChangeRoom_Event";
        public static string Send_Apply_Quit_Room_Event = "Send_Apply_Quit_Room_Event";
        public static string Send_Apply_Close_Trusee_Event = "Send_Apply_Close_Trusee_Event";
        public static string Send_Test_Broadcast_Event = "Send_Test_Broadcast_Event";
        public const string Send_Apply_Post_Event = "Send_Apply_Post_Event";
        public const string Service_Dispatch_Message_Event = "Service_Dispatch_Message_Event";

        public const string Send_Apply_Auto_Standup_Event = "Send_Apply_Auto_Standup_Event";
        public const string Send_Apply_Cancle_Auto_Standup_Event = "Send_Apply_Cancle_Auto_Standup_Event";
        public const string Send_Apply_Close_Final_Report_Event = "Send_Apply_Close_Final_Report_Event";

        public const string Get_Match_Room = "Get_Match_Room";
    }
}
