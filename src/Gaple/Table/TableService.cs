/*
 * Owns the table's single network session and feeds its traffic into the game. Init starts a
 * coroutine on the context view that calls Update on every fixed step, and Update pumps the
 * session. OpenSession creates the session and connects it, registering onRcvGameCmdMsg as the
 * receive callback. Each received message that carries a send time first produces a delay event on
 * the global dispatcher. It is then re-stamped and dispatched on the local dispatcher; session
 * open, fail and reopen results update IsServiceOpenByReconnect, and a successful enter-room reply
 * enables sending. Sends return 0 while no session exists.
 */
using System;
using System.Collections;

using LitJson;
using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Network;
using ObdaVel.Public;
using GG_GameCmd;
using GG_GameMsg;
using GG_SystemCmd;

namespace Gaple.Table
{
	public class TableService : ITableService, ISessionService
	{
		/// <summary>
		/// Keeps Init from starting a second coroutine. Clear resets it so Init can start one
		/// again.
		/// </summary>
		private bool _isInited = false;

		private bool _isServiceReopen = false;
		/// <summary>
		/// Holds the last address passed to NetworkSessionConnect, which the parameterless
		/// OpenSession reuses. It stays empty with port 0 until a connect has been attempted.
		/// </summary>
		private string hostIp = string.Empty;
		private ushort port = 0;

		private GameNetworkSession networkSession = null;

		private Coroutine _updateCoroutine = null;

		//Inject
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		[Inject]
		public IEventDispatcher dispatcher { get; set; }

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher globalDispatcher { get; set; }

		[Inject]
		public IUserBaseInfoModel g_UserBaseInfo { set; get; }

		[Inject]
		public ITableModel g_TableModel { set; get; }

		public string UserToken
		{
			get
			{
				return GlobalUserBaseInfo.GetInstance().GetGGToken();
			}
		}

		public bool IsServiceOpenByReconnect 
		{
			get
			{
				return _isServiceReopen;
			}

			set
			{
				_isServiceReopen = value;
			}
		}

		#region Inherit from ISessionService

		public void Init()
		{
			if (!_isInited)
			{
				// GetComponent returns the first MonoBehaviour on the context view. If there is
				// none, no coroutine starts, yet Init still counts as done until Clear is called.
				MonoBehaviour monobehaviour = contextView.gameObject.GetComponent<MonoBehaviour>();
				if (null != monobehaviour)
				{
					_updateCoroutine = monobehaviour.StartCoroutine(updateGame());
				}

				_isInited = true;
			}
		}

		public void Clear()
		{
			// Stops only the pump coroutine. The session stays open until CloseSession.
			MonoBehaviour monobehaviour = contextView.gameObject.GetComponent<MonoBehaviour>();
			if (null != monobehaviour && null != _updateCoroutine)
			{
				monobehaviour.StopCoroutine(_updateCoroutine);
			}
			_updateCoroutine = null;

			_isInited = false;
		}

		IEnumerator updateGame()
		{
			while (true)
			{
				yield return Yielders.FixedUpdate;
				Update(Time.fixedDeltaTime);
			}
		}

		/// <summary>
		/// Exceptions from the session are logged and swallowed here. If one escaped into the
		/// coroutine, Unity would end it and stop all later updates.
		/// </summary>
		public void Update(float delta)
		{
			try
			{
				if (null != networkSession)
				{
					networkSession.Update(delta);
				}
			}
			catch (Exception ex)
			{
				TFDebugLog.Error(string.Concat("[", GetType(), "]: ", "Update for recv table-network data", " excepition: ", ex.Message));
				TFDebugLog.Exception(ex);
			}
		}

		/// <summary>
		/// Returns 0 on success or -4 when the factory yields null. Ping is turned on or off
		/// according to the statistics switch.
		/// </summary>
		public int CreateNetworkSession()
		{
			networkSession = GameNetworkSession.createInstance();
			if (null != networkSession)
			{
				networkSession._sessionName = "TableNetwork";
				networkSession.SetPingEnable(global::PropertyInfoHttpService._instance._isStatisticSwitch);
			}

			return (null != networkSession ? 0 : -4);
		}

		public int NetworkSessionConnect(string ip, ushort uPort)
		{
			if (null == networkSession)
			{
				return -4;
			}

			//nwt with rcvMsg
			networkSession.Dispatcher = new GameNetworkSession.DispatchFunc(onRcvGameCmdMsg);
			// The address is stored whatever Connect returns, so a later OpenSession() retries the
			// same host.
			int iRet = networkSession.Connect(ip, uPort);
			hostIp = ip;
			port = uPort;
			return iRet;
		}

		public int OpenSession()
		{
			return OpenSession(hostIp,port);
		}
		/// <summary>
		/// Stops at the first nonzero code: -4 from session creation, otherwise Connect's own
		/// result.
		/// </summary>
		public int OpenSession(string ip, ushort uPort)
		{
			IsServiceOpenByReconnect = false;
			int iRet = CreateNetworkSession();
			if (0 != iRet)
			{
				return iRet;
			}

			iRet = NetworkSessionConnect(ip, uPort);

			return iRet;
		}

		public void CloseSession()
		{
			if (null != networkSession)
			{
				networkSession.Close();
				// Once the field is null, later sends return 0 and Update does nothing.
				networkSession = null;
			}

			IsServiceOpenByReconnect = false;
		}

		public void SetNetworkStateChangedCallback(NetworkHeartBeater.NetStateChangeCallback callback)
		{
			// Ignored when no session exists, so it must be called after the session is created.
			if (null != networkSession)
			{
				networkSession.SetNetworkStateChangedCallback(callback);
			}
		}

		public UInt32 SendRequest(Enum cmdType, ProtoBuf.IExtensible msg)
		{
			UInt32 ret = 0;
			if (null != networkSession)
			{
				ret = networkSession.SendRequest(Convert.ToInt32(cmdType), msg);
			}

			return ret;
		}

		public UInt32 SendRequestImmediately(Enum cmdType, ProtoBuf.IExtensible msg)
		{
			UInt32 ret = 0;
			if (null != networkSession)
			{
				ret = networkSession.SendRequestImmediately(Convert.ToInt32(cmdType), msg);
			}

			return ret;
		}
		#endregion

		public int onRcvGameCmdMsg(GameMessage rcvMsg)
		{
			if (null == rcvMsg)
			{
				return -1;
			}

			// The delay is the full elapsed time in milliseconds from the request's send time (UTC),
			// which only a reply carries. For example, 10:00:01.050 minus 10:00:00.980 gives 70.
			if (rcvMsg.time != default(DateTime)) {
				// Heartbeat replies report on the H event; all other replies report on the R
				// event.
				if(rcvMsg.CmdType != Convert.ToInt32(GG_EnumSystemCmd.GG_CMD_HEARTBEAT))//除去心跳命令
					globalDispatcher.Dispatch(MainEvent.EVENT_TABLE_NETWORK_DELAY_R, (int)(DateTime.UtcNow - rcvMsg.time).TotalMilliseconds);
				else
					globalDispatcher.Dispatch(MainEvent.EVENT_TABLE_NETWORK_DELAY_H, (int)(DateTime.UtcNow - rcvMsg.time).TotalMilliseconds);
			}

			// The message is re-stamped with the local arrival time, so handlers read when it came
			// in rather than when it was sent.
			rcvMsg.time = DateTime.Now;

			// Every branch ends in dispatchMessage, so each non-null message reaches listeners.
			// The special cases only update state before dispatching.
			switch (rcvMsg.CmdType)
			{
				case (int)GG_EnumSessionResult.GG_EnumSessionOpen:
					onSessionOpen(rcvMsg);
					break;
				case (int)GG_EnumSessionResult.GG_EnumSessionClosed:
					onSessionClosed(rcvMsg);
					break;
				case (int)GG_EnumSessionResult.GG_EnumConnectFail:
					onConnectFailed(rcvMsg);
					break;
				case (int)GG_EnumSessionResult.GG_EnumSessionReopen:
					onSessionReopen(rcvMsg);
					break;
				case (int)GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR:
					onUserTokenLoginGameSvrResp(rcvMsg);
					break;
				case (int)GG_EnumGameCmd.GG_CMD_ENTER_ROOM:
					onEnterAreaResp(rcvMsg);
					break;
				default:
					dispatchMessage(rcvMsg);
					break;
			}

			return 0;
		}

		//dispath message to game.
		private void dispatchMessage(GameMessage msg)
		{
			// Listeners must subscribe to this exact string on the local dispatcher.
			dispatcher.Dispatch("Service_Dispatch_Message_Event", msg);
		}

		private void onSessionOpen(GameMessage msg)
		{
			IsServiceOpenByReconnect = false;
			dispatchMessage(msg);
		}

		private void onConnectFailed(GameMessage msg)
		{
			GG_SystemMsg.GG_ConnectFailedRequest gmsg = msg.Msg as GG_SystemMsg.GG_ConnectFailedRequest;

			IsServiceOpenByReconnect = false;
			dispatchMessage(msg);
		}

		private void onSessionClosed(GameMessage msg)
		{
			// A close leaves IsServiceOpenByReconnect unchanged.
			GG_SystemMsg.GG_SessionCloseRequest gmsg = msg.Msg as GG_SystemMsg.GG_SessionCloseRequest;

			dispatchMessage(msg);
		}

		private void onSessionReopen(GameMessage msg)
		{
			// The flag is set before listeners see the message, so they can read it while handling
			// it.
			IsServiceOpenByReconnect = true;
			dispatchMessage(msg);
		}

		private void onUserTokenLoginGameSvrResp(GameMessage msg)
		{
			dispatchMessage(msg);
		}

		private void onEnterAreaResp(GameMessage msg)
		{
			// Only a zero result enables sending; the reply is dispatched either way.
			if (0 == msg.ResponseResult)
			{
				if (null != networkSession)
				{
					networkSession.EnableSendRequest();
				}
			}

			dispatchMessage(msg);
		}
	}
}
