/*
 * String keys for events about the card pile and the drop point: click and collision detection,
 * saving and updating the pile, adding cards, and the drop animation and highlight.
 */
using Gaple;
using System;
namespace Gaple.Table
{
    public class PokerPoolEvent
    {

        public const String Drop_Point_Clicked_Event = "Drop_Point_Clicked_Event";//弃牌点被点击
        public const String Collision_Detection_Callback = "Collision_Detection_Callback";//碰撞检测回调
        public const String Save_Card_Event = "Save_Card_Event";//保存牌堆的牌
        public const String Post_My_Card_Event = "Post_My_Card_Event";// 检查是否可以放牌
        public const String Place_Poker_To_Drop_Point_Event = "Place_Poker_To_Drop_Point_Event";//播放扔牌动画
        public const String Dis_Drop_Point_Hilight_Event = "Dis_Drop_Point_Hilight_Event";//关闭扔牌点高亮
        public const String Shake_Card_Event = "Shake_Card_Event";
        public const String Update_Poker_Pool_Event = "Update_Poker_Pool_Event";//更新牌堆
        public const String Add_Card_To_Pool_Event = "Add_Card_To_Pool_Event";//增加牌到牌堆
        public const String Query_Drop_Point_Collision_Detection = "Query_Drop_Point_Collision_Detection";//查询是否可以扔牌
        /// <summary>
        /// Each value is the exact text the dispatcher matches, so a listener must be bound with
        /// the same constant the sender uses rather than a retyped string.
        /// </summary>
        public const String Start_Collision_Detection = "Start_Collision_Detection ";
    }
}
