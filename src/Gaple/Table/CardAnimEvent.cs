/*
 * Defines string keys for card drag, click, post and animation events on the table. The value of
 * each key is the same text as its name, so two keys never collide.
 */
namespace Gaple.Table
{
    public class CardAnimEvent
    {
        public const string Drag_Realease_Hand_Event = "Drag_Realease_Hand_Event";
        public const string Clicked_Post_Card_Event = "Clicked_Post_Card_Event";
        public const string Other_Player_Post_Event = "Other_Player_Post_Event";
        public const string Send_My_Post_Message_Event = "Send_My_Post_Message_Event";
        public const string Play_Drag_Post_Card_Anim_Event = "Play_Drag_Post_Card_Anim_Event";
        public const string Play_Post_Card_Anim_Event = "Play_Post_Card_Anim_Event";
        public const string Play_Other_Player_Post_Card_Anim_Event = "Play_Other_Player_Post_Card_Anim_Event";
        public const string Play_My_Click_Post_Anim_Event = "Play_My_Click_Post_Anim_Event";
        /// <summary>
        /// Unlike the other keys, this is a static field rather than a const, so its value is read
        /// at run time and can be reassigned.
        /// </summary>
        public static string BeginDragPoker = "BeginDragPoker";

        public const string Place_Card_Failed = "Place_Card_Failed";
    }
}
