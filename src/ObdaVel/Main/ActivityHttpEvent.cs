/*
 * Names the activity HTTP requests: list, award, hiding the new mark, red points, and play-poker
 * progress and its award.
 */
using ObdaVel.Public;

namespace ObdaVel.Main
{
	public enum ActivityHttpEvent
	{
		Event_Request_Activity_List,
		Event_Request_Activity_Award,
		Event_Request_Activity_Hide_New,
		Event_Request_Activity_RedPoint,
		Event_Request_Activity_Play_Poker_Progress,
		Event_Request_Activity_Play_Poker_Progress_Award,
	}
}
