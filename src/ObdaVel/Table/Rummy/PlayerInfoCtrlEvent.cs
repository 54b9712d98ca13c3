/*
 * Player info ids: one command at 0, then start and stop events for the game-begin and score
 * countdowns, plus a tie tip.
 */
namespace ObdaVel.Table.Rummy
{
	public enum PlayerInfoCtrlEvent
	{
		CMD_GET_PLAYER_TRANSFORM_INFO = 0,

        EVENT_START_GAME_BEGIN_COUNT_DOWN = 1,
        EVENT_STOP_GAME_BEGIN_COUNT_DOWN = 2,
        EVENT_TIE_BALANCING_TIPS = 3,
        EVENT_START_SCORE_COUNT_DOWN = 4,
        EVENT_STOP_SCORE_COUNT_DOWN = 5,
	}
}
