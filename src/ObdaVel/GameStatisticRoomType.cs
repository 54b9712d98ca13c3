/// <summary>
/// The room kind a game count statistic is kept for.
/// </summary>
public enum GameStatisticRoomType
{
    RoomTypeBoth,
    RoomTypeNormal,
    RoomTypeQuick,
}
