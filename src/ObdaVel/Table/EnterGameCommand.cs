/*
 * Runs when table entry is requested. If the enter-room request has finished and table resources
 * are loaded, it resets table reconnect state, initializes table state, the message handler and
 * the network service, and connects to the host parsed from the stored room info. For any request
 * state other than FINISHED or UNFINISHED, it dispatches a match-room retry bounded by the static
 * counters in NetworkStateModel. Once those run out, it records a weak-network failure and
 * dispatches the init-complete event.
 */
using UnityEngine;
using ObdaVel.Main;
using ObdaVel.Lobby;
using Gaple.Table;
using ObdaVel.UI;
using Gaple;
using strange.extensions.dispatcher.api;
using ObdaVel.Public;
using strange.extensions.context.api;
using PathologicalGames;

namespace ObdaVel.Table{
	public class EnterGameCommand: strange.extensions.command.impl.EventCommand
	{

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView{get; set;}

		[Inject]
		public ITableModel model{get; set;}

		[Inject]
		public IUserBaseInfoModel m_userBaseModel{get; set;}

		[Inject]
		public ITableService service {get; set;}

		[Inject]
		public IServiceMsgHandler m_servEvtListener {get; set;}

		[Inject]
		public ITableState tableState{get; set;}
		[Inject(ContextKeys.CONTEXT)]
		public IContext oContext {get;set;}
		[Inject]
		public ISceneStatus _gSceneStatus{get; set;}


		public override void Execute () 
		{
			ObdaVel.Public.EnterTableState state = _gSceneStatus.GetRequestEnterRoomState ();
			if (state == ObdaVel.Public.EnterTableState.UNFINISHED) {
				return;
			}else if (state != ObdaVel.Public.EnterTableState.FINISHED) {
				// This returns false only after every attempt is spent; each true result has
				// already dispatched another retry event.
				bool canRetryMatchRoom = _retryMatchRoom ();
				if (!canRetryMatchRoom) {
					// 不可重试匹配房间
					_gSceneStatus.LastEnterRoomFailedCode = ObdaVel.Public.EnterTableErrorCode.FAILED_WEAK_NETWORK;
					dispatcher.Dispatch (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
				}
				return;
			}

			// Setup goes ahead only when IsTableResLoaded is true; otherwise the command returns
			// without dispatching anything.
			bool isNeedLoadNewRes = ObdaVel.LoadRes.LoadResourceMgr.Instance.IsTableResLoaded;
			if (!isNeedLoadNewRes) {
				return;
			}

			// Clears the table reconnect counters so a fresh entry starts with its full reconnect
			// budget.
			Gaple.Table.NetworkStateModel.IsTableServiceTryReconnecting = false;
			Gaple.Table.NetworkStateModel.TableServiceReconnectTimes = 0;
			Gaple.Table.NetworkStateModel.IsGotoLoginSceneByTableDisconnect = false;

			init();
		}

		private void init() {
			dispatcher.Dispatch("Play_Update_Room_Info", model.GetRoomInfo());

			tableState.Init();
			// watchDogHandler answers any watchdog event by dispatching CMD_GO_TO_TABLE again.
			tableState.SetWatchDogEventHandler(watchDogHandler);
			m_servEvtListener.Init();
			service.Init();
			service.CreateNetworkSession ();

			_connectToServer ();
		}
			
		/// <summary>
		/// Missing room info and an unparsable host both report FAILED_INVALID_HOST, but only while
		/// entry init has not completed; after that they only log.
		/// </summary>
		private void _connectToServer() {
			RoomInfo roomInfo = model.GetRoomInfo ();
			if (roomInfo == null) {
				TFDebugLog.Error (new object[]{string.Format("[{0}]: reconnect to server failed. room info is null", this.GetType())});
				if (!_gSceneStatus.IsEnterTableInitCompleted) {
					_gSceneStatus.LastEnterRoomFailedCode = ObdaVel.Public.EnterTableErrorCode.FAILED_INVALID_HOST;
					dispatcher.Dispatch (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
				}
				return;
			}
			int roomId = roomInfo.Id;
			string hostStr = roomInfo.GameHost;

			string ip = string.Empty;
			ushort port = 0;
			bool bValid = ObdaVel.Network.NetworkUtils.ParseHost (hostStr, out ip, out port);
			if (!bValid) {
				TFDebugLog.Error (new object[]{ "[", this.GetType(), "]: ", "invalid hostStr: ", hostStr });
				if (!_gSceneStatus.IsEnterTableInitCompleted) {
					_gSceneStatus.LastEnterRoomFailedCode = ObdaVel.Public.EnterTableErrorCode.FAILED_INVALID_HOST;
					dispatcher.Dispatch (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
				}
				return;
			}
			service.NetworkSessionConnect (ip, port);
		}

		private void watchDogHandler(int evt)
		{
			// for watch dog if delay or other error
			dispatcher.Dispatch(MainEvent.CMD_GO_TO_TABLE);
		}

		// 匹配房间的断线重连
		//先判断是否是匹配房间直接进入时应该重试
		//应该重试则执行重试匹配房间
		//否则执行重连牌桌服务器流程
		private bool _retryMatchRoom() {
			// Example with TABLE_ENTER_TRY_RECONNECT_TIMES at 3: the first call starts a cycle and
			// drops the count to 2, and the next calls drop it to 1 and then 0, each dispatching
			// EVENT_RETRY_MATCH_ROOM. The fourth call finds 0 and returns false. The first call
			// returns true whatever _tryMatchRoom reports.
			bool canRetry = false;
			if (!Gaple.Table.NetworkStateModel.IsDcMatchRoomRetrying) {
				_startMatchRoom (Gaple.Table.NetworkStateModel.TABLE_ENTER_TRY_RECONNECT_TIMES);
				canRetry = true;
			} else {
				// 避免其它流程获取房间信息后，在处理该流程的事件之前，没有重启定时器的情况
				canRetry = _tryMatchRoom ();
			}
			return canRetry;
		}

		private void _startMatchRoom(int times) {
			Gaple.Table.NetworkStateModel.IsDcMatchRoomRetrying = true;
			Gaple.Table.NetworkStateModel.DcMatchRoomRetryTimes = times;
			_tryMatchRoom ();
		}
			
		// 是否还可以重试
		private bool _tryMatchRoom() {
			// The count drops before the retry event is dispatched, so handlers see the attempts
			// left after this one.
			if (Gaple.Table.NetworkStateModel.IsMatchRoomCanRetry ())
			{
				Gaple.Table.NetworkStateModel.DcMatchRoomRetryTimes -= 1;
				dispatcher.Dispatch (TableCtrlEvent.EVENT_RETRY_MATCH_ROOM);
				return true;
			}
			return false;
		}
}

}
