/*
 * Static state and limits shared by the table connection flows: a match-room retry flag with its
 * remaining attempts, table reconnect counters and flags, and enter-table timeouts.
 * DcMatchRoomCompleted ends a retry cycle by clearing both match-room fields.
 */
namespace Gaple.Table
{
	public class NetworkStateModel
	{
		public NetworkStateModel () { }

		// MARK: 牌局掉线重连匹配房间
		public static bool IsDcMatchRoomRetrying;
		public static int DcMatchRoomRetryTimes = 0;

		// 匹配房间成功
		public static void DcMatchRoomCompleted() {
			IsDcMatchRoomRetrying = false;
			DcMatchRoomRetryTimes = 0;
		}

		// 是否可以重试匹配房间
		public static bool IsMatchRoomCanRetry() { 
			// A set retry flag with zero attempts left still returns false.
			return IsDcMatchRoomRetrying && DcMatchRoomRetryTimes > 0;
		}

		// MARK: 牌桌掉线重连
		// 牌桌掉线重连时间
		public static int TABLE_TRY_RECONNECT_SECONDES = 30;
		// 是否正在重连牌桌服务器
		public static bool IsTableServiceTryReconnecting;
		// 牌桌连接重试次数
		public static int TABLE_IN_GAME_TRY_RECONNECT_TIMES = 10;
		// 已经重试次数
		public static int TableServiceReconnectTimes;
		// 掉线是回大厅
		public static bool IsGotoLoginSceneByTableDisconnect;

		// MARK: 进入牌桌
		// 进入牌桌超时时间
		public static float TABLE_ENTER_TIMEOUT_SECONDS = 10;
		// 检查网络状态时间
		public static float TABLE_ENTER_CHECK_NETWORK_SECONDS = 3;
		public static int TABLE_ENTER_TRY_RECONNECT_TIMES = 3;
	}
}
