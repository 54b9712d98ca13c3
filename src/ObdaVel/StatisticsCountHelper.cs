/*
 * Maps a numeric room type code to the room category a task is limited to, with unlisted codes
 * treated as both categories.
 */
namespace ObdaVel
{
    public class StatisticsCountHelper
    {
        public StatisticsCountHelper()
        {
        }

        public static GameStatisticRoomType GetStatRoomType(int typeVal)
        {
            // The default covers unlisted codes, e.g. 0 or 99 give RoomTypeBoth, so such tasks are
            // not filtered by room type.
            GameStatisticRoomType type = GameStatisticRoomType.RoomTypeBoth;
            if (typeVal == 4 || typeVal == 10)
            {
                //所有场
                type = GameStatisticRoomType.RoomTypeBoth;
            }
            else if (typeVal == 11 || typeVal == 12)
            {
                //金币房
                type = GameStatisticRoomType.RoomTypeNormal;
            }
            else if (typeVal == 13 || typeVal == 14)
            {
                //会员房
                type = GameStatisticRoomType.RoomTypeQuick;
            }

            return type;
        }
    }
}
