/*
 * Rank events: four tab selections and four matching refreshes, one for each of the world or
 * friends lists over today or total, plus a loading event.
 */
namespace ObdaVel.Main
{
	public enum RankEvent
	{
		EVENT_SELECT_RANK_TAB_WORLD_TODAY_LIST,
		EVENT_SELECT_RANK_TAB_WORLD_TOTAL_LIST,
		EVENT_SELECT_RANK_TAB_FRIENDS_TODAY_LIST,
		EVENT_SELECT_RANK_TAB_FRIENDS_TOTAL_LIST,
		
		EVENT_REFRESH_RANK_WORLD_TODAY_LIST,
		EVENT_REFRESH_RANK_WORLD_TOTAL_LIST,
		EVENT_REFRESH_RANK_FRIENDS_TODAY_LIST,
		EVENT_REFRESH_RANK_FRIENDS_TOTAL_LIST,
		
		EVENT_SHOW_DATA_LOADING, // 显示请求数据过程中的loading画面
	}
}
