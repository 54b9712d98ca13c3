/*
 * Event-name constants for hand-card actions such as clicking, dragging, highlighting, passing and
 * posting; each value equals its identifier, and the dispatcher matches on the string, so every
 * value must stay unique among the events on a shared dispatcher.
 */
using System;

namespace Gaple.Table
{
    public class HandCardEvent
    {
        public const String Single_Click_Card_Event = "Single_Click_Card_Event";
        public const String Double_Click_Card_Event = "Double_Click_Card_Event";
        public const String Drag_Card_Place_Drop_Point_Event = "Drag_Card_Place_Drop_Point_Event";
        public const String ClearUp_My_Hand_Card_Event = "ClearUp_My_Hand_Card_Event";
        public const String Dispose_Single_Clicked_Event = "Dispose_Single_Clicked_Event";
        //提示手牌
        public const String Mid_Hilight_Hand_Card_Event = "Mid_Hilight_Hand_Card_Event";
		/// <summary>
		/// The Mid and Adv names give two separate highlight events, so a listener has to subscribe
		/// to each one.
		/// </summary>
		public const String Adv_Hilight_Hand_Card_Event = "Adv_Hilight_Hand_Card_Event"; 
		
		public const String Dis_Hand_Card_Hilight_Event = "Dis_Hand_Card_Hilight_Event";
        //停止提示
        public const String Dis_Post_Card_Event = "Dis_Post_Card_Event";
		
		public const String My_Pass_Event = "My_Pass_Event";
		
		public const String Post_Card_Event = "Post_Card_Event";
		
		public const String Drag_Post_Card_Event = "Drag_Post_Card_Event";
		
		public const String My_Post_Anim_Event = "My_Post_Anim_Event";
		
		public const String Reset_Game_Event = "Reset_Game_Event";
    }
}
