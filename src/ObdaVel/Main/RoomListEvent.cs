/*
 * Room list events: a back button click and showing the list.
 */
namespace ObdaVel.Main
{
	public enum RoomListEvent
	{
		CMD_CLICK_ROOMLIST_BACK_BTN,//*点击房间面板关闭按钮
		EVENT_SHOW_ROOM_LIST//*显示房间列表
	}
}
