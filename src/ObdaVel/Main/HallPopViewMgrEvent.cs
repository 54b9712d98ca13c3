/*
 * Holds the single event that the hall popup manager raises.
 */
namespace ObdaVel.Main
{
	public enum HallPopViewMgrEvent
	{
		//面板弹出已完成的通知信号
		EVENT_HALL_POPVIEW_ALL_FINISHED,
	}
}
