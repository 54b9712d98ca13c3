/*
 * String keys for player-info and seat events, covering marker highlights, room info updates, seat
 * exchange, dealing and the friend, prop and gift animations.
 */
using Gaple;
using System;
using UnityEngine;
namespace Gaple.Table
{
    public class PlayerInfoEvent
    {
        public const String Hilight_Marker_Event = "Hilight_Marker_Event";

        public const String Play_Update_Room_Info = "Play_Update_Room_Info";

        /// <summary>
        /// This key is a static field rather than a const, so it is read at run time and is not
        /// available as a compile-time constant.
        /// </summary>
        public static String CMD_Show_NetWork_Error_Pop_Window = "CMD_Show_NetWork_Error_Pop_Window";

        public const string Update_PlayerInfo_Tips_Event = "Update_PlayerInfo_Tips_Event";
        //执行交换
        public const String Exchange_Seat_Event = "Exchange_Seat_Event";
        //发牌动画
        public const String Show_Deal_Event = "Show_Deal_Event";
        //更新庄家标记
        public const String Update_Marker_Event = "Update_Marker_Event";
        //更新庄家标记高亮
        public const String Update_Marker_Hilight_Event = "Update_Marker_Hilight_Event";
        public const String Play_Add_Friend_Anim_Event = "Play_Add_Friend_Anim_Event";
        public const String Play_Porp_Anim_Event = "Play_Porp_Anim_Event";
        public const String Play_Gift_Anim_Event = "Play_Gift_Anim_Event";
    }
}
