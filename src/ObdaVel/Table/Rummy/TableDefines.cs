/*
 * Static table limits: player count, reserved hand cards and maximum score.
 */
namespace ObdaVel.Table.Rummy
{
    public class TableDefines
    {

		public static int TABLE_MAX_PLAYER_NUM = 5;
		public static int TABLE_MAX_RESERVED_HANDCARD_NUM = 13;
		public static int TABLE_MAX_SCORE = 80;
    }
}
