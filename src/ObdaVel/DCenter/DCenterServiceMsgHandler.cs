/*
 * Bridges the data-center network service to the app's event dispatchers. Init subscribes to
 * session and hall commands on the service's dispatcher, then initializes the common-notify
 * manager, which receives the user notices forwarded here. Session open or reopen triggers a
 * token-login command. The login response then either marks the token accepted, resets back-off
 * and reports status 0, or reports the error code and schedules a reconnect. Connection failures
 * also schedule a reconnect: a coroutine on the context view waits a growing, clamped delay, then
 * closes and reopens the session, which leads back to token login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gaple;
using ObdaVel;
using ObdaVel.Network;
using ObdaVel.Public;
using ObdaVel.Main;
using ObdaVel.Personal;
using GG_SystemCmd;
using GG_SystemMsg;
using GG_HallCmd;
using GG_HallMsg;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using ObdaVel.Lobby;


namespace ObdaVel.DCenter
{
    public class DCenterServiceMsgHandler : IDCenterServiceMsgHandler
    {

        /// <summary>
        /// Context dispatcher for connection status events and for commands such as token login and
        /// bankrupt.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>
        /// Cross-context dispatcher used to rebroadcast chip changes and login-elsewhere notices to
        /// other contexts.
        /// </summary>
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        /// <summary>
        /// Root object of the context; the first MonoBehaviour component found on it hosts the
        /// reconnect coroutine.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }


        /// <summary>
        /// The service and request wrapper come from singletons when the object is constructed, not
        /// from injection, so they exist before Init runs.
        /// </summary>
        private IDCenterService DcService = DCenterService.GetInstance();
        private IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();

        /// <summary>
        /// Handle of the pending reconnect coroutine, kept so that a new attempt can cancel the old
        /// one; it is null when none is pending.
        /// </summary>
        private Coroutine m_reconnectCoroutine;

        [Inject]
        public IDCenterCommonNotifyMgr DCNotifyMgr { get; set; }
        public DCenterServiceMsgHandler()
        {

        }

        #region dc network open
        void _handleConnectFailed(int errCode)
        {
            _handleNetworkError(errCode);
        }

        /// <summary>
        /// Reports the failing code through EVENT_DCENTER_OPEN, the same event that carries 0 on
        /// success, then schedules a reconnect.
        /// </summary>
        void _handleNetworkError(int errCode)
        {
            this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_OPEN, errCode);

            this._tryReconnect();
        }

        void _handleUserTokenFailed(int errCode)
        {
            this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_OPEN, errCode);

            this._tryReconnect();
        }

        /// <summary>
        /// Stopping first keeps at most one tracked reconnect coroutine; calling this twice in a
        /// row leaves only the second attempt pending.
        /// </summary>
        void _tryReconnect()
        {
            this._stopReconnectProcess();
            this._startReconnectProcess();
        }

        void _startReconnectProcess()
        {
            // If the context view has no MonoBehaviour, no coroutine starts and this path
            // schedules no reconnect.
            MonoBehaviour mb = contextView.gameObject.GetComponent<MonoBehaviour>();
            if (null != mb)
            {
                m_reconnectCoroutine = mb.StartCoroutine(_dcReconnectProcess());
            }
        }

        void _stopReconnectProcess()
        {
            MonoBehaviour mb = contextView.gameObject.GetComponent<MonoBehaviour>();
            if (null != mb && null != m_reconnectCoroutine)
            {
                mb.StopCoroutine(m_reconnectCoroutine);
                m_reconnectCoroutine = null;
            }
        }

        /// <summary>
        /// Doubles the stored delay, clamps it to 2 to 6 seconds, stores it for the next attempt
        /// and then waits. From the reset value 1, the waits run 2, 4, 6, 6 and so on. After the
        /// wait it closes and reopens the session, which leads back to token login through the
        /// session-open handlers.
        /// </summary>
        IEnumerator _dcReconnectProcess()
        {
            float interval = DCenterModel._nextReConnectInterval * 2;
            interval = Math.Max(2, interval);
            interval = Math.Min(6, interval);
            DCenterModel._nextReConnectInterval = interval;
            yield return Yielders.GetWaitForSeconds(interval);

            this.DcService.CloseSession();
            this.DcService.OpenSession();
        }

        void _reconnectCompleted()
        {
            // Resets the back-off, so the next failure waits 2 seconds again.
            DCenterModel._nextReConnectInterval = 1;

            this._stopReconnectProcess();
        }
        #endregion dc network open

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        /// <summary>
        /// The finalizer removes the service listeners that Init added.
        /// </summary>
        ~DCenterServiceMsgHandler()
        {
            _clear();

        }
        /// <summary>
        /// Subscribes to the service first and then initializes the notify manager, so common
        /// notices forwarded from here have listeners.
        /// </summary>
        public void Init()
        {
            this._updateListeners(true);

            this.DCNotifyMgr.Init();
        }

        void _clear()
        {
            this._updateListeners(false);
        }

        void _updateListeners(bool value)
        {
            // Both the service singleton and its dispatcher must exist; otherwise nothing is
            // registered or removed and the call only logs.
            if (this.DcService == null || this.DcService.dispatcher == null)
            {
                TFDebugLog.Error("[", this.GetType(), "]: dc service is null, or service-dispatcher is null");

                return;
            }

            // Open and reopen both lead to token login, while connect failures and closes report
            // status.
            DcService.dispatcher.UpdateListener(value, GG_EnumSystemCmd.GG_CMD_SESSION_OPEN, this._onRcvSessioOpen);
            DcService.dispatcher.UpdateListener(value, GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN, this._onRcvSessioReopen);
            DcService.dispatcher.UpdateListener(value, GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED, this._onRcvConnectFailed);
            DcService.dispatcher.UpdateListener(value, GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE, this._onRcvSessionClosed);

            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER, this._onApplyTokenLoginDcenterResp);

            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_GAME_OVER, this._onRcvGameOverNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_USER_GAME_ROOM_INFO, this._onRcvUserGameRoomInfoNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, this._onRcvChipsChangeNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_COINS_CHANGE, this._onRcvCoinsChangeNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_UPGRADE, this._onRcvUpgradeNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_USER_BANKRUPT, this._onRcvBankruptNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_USER_COMM_NOTIFY, this._onRcvCommonNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_CHARM_UPGRADE, this._onRcvCharmUpgradeNotify);
            DcService.dispatcher.UpdateListener(value, GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE, this._onRcvLoginElsewhereNotify);
        }

        #region session open/close
        private void _onRcvSessioOpen(IEvent evt)
        {
            string tag = "_onRcvSessioOpen";

            this.dispatcher.Dispatch(MainEvent.CMD_DCENTER_TOKEN_LOGIN);
        }

        private void _onRcvSessioReopen(IEvent evt)
        {
            string tag = "_onRcvSessioReopen";

            this.dispatcher.Dispatch(MainEvent.CMD_DCENTER_TOKEN_LOGIN);
        }

        private void _onRcvConnectFailed(IEvent evt)
        {
            string tag = "_onRcvConnectFailed";

            // 101 is the fallback code when the event carries no GameMessage or header; otherwise
            // the header's responseResult is used.
            int errCode = 101;
            int failedReaon = 0;

            GameMessage gameMsg = evt != null ? evt.data as GameMessage : null;
            if (null != gameMsg && null != gameMsg.Header)
            {
                errCode = gameMsg.Header.responseResult;

                // The request's own errCode is separate from the header code and only selects the
                // timeout event below.
                GG_ConnectFailedRequest request = gameMsg.Msg as GG_ConnectFailedRequest;
                if (null != request)
                {
                    failedReaon = request.errCode;
                }
            }

            // The top tip is shown only while the lobby scene is current.
            if (_gSceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonPopView.NetWorkErrTopTips"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            }

            // The reconnect is scheduled before the failure and timeout events go out.
            this._handleConnectFailed(errCode);

            this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_CONNECT_FAILED, errCode); // notify connect failed errocode

            // A request errCode of -1 also raises the timeout event.
            if (failedReaon == -1)
            {
                this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_TIMEOUT);
            }
        }

        /// <summary>
        /// Reports a closed session with its code. Unlike a connect failure, this handler does not
        /// schedule a reconnect, and a reason of -2 also raises the timeout event.
        /// </summary>
        private void _onRcvSessionClosed(IEvent evt)
        {
            string tag = "_onRcvSessionClosed";

            int errCode = 101;

            int reason = 0;

            GameMessage gameMsg = evt != null ? evt.data as GameMessage : null;
            if (null != gameMsg && null != gameMsg.Header)
            {
                errCode = gameMsg.Header.responseResult;

                GG_SessionCloseRequest request = gameMsg.Msg as GG_SessionCloseRequest;
                if (null != request)
                {
                    reason = request.errCode;
                }
            }

            this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_CLOSED, errCode); // notify connect failed errocode 

            if (reason == -2)
            {
                this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_TIMEOUT);
            }
        }
        #endregion session open/close

        #region recv-io-msg
        void _onRcvGameOverNotify(IEvent evt)
        {
            string tag = "_onRcvGameOverNotify";

            // Each io handler casts the event payload to GameMessage and its Msg to the expected
            // request type. A Msg of another type gives null, which is logged and ignored.
            GG_PlayerGameOverRequest request = (evt.data as GameMessage).Msg as GG_PlayerGameOverRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
        }

        void _onRcvUserGameRoomInfoNotify(IEvent evt)
        {
            string tag = "_onRcvUserGameRoomInfoNotify";

            GG_UserGameRoomInfoRequest request = (evt.data as GameMessage).Msg as GG_UserGameRoomInfoRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
        }

        void _onRcvChipsChangeNotify(IEvent evt)
        {
            string tag = "_onRcvChipsChangeNotify";

            GG_PlayerChipsChangeRequest request = (evt.data as GameMessage).Msg as GG_PlayerChipsChangeRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }

            // Reads the global user info, replaces only the total chips and writes it back, then
            // tells other contexts the new value.
            UserBaseInfo info = GlobalUserBaseInfo.GetInstance().GetUserInfo();
            // Convert.ToUInt64 is checked, so a value outside the ulong range throws instead of
            // wrapping.
            info.userTotalChips = System.Convert.ToUInt64(request.currentChips);
            GlobalUserBaseInfo.GetInstance().SetUserInfo(info);

            this.m_crossDispatcher.Dispatch(GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, request.currentChips);
        }

        void _onRcvCoinsChangeNotify(IEvent evt)
        {
            string tag = "_onRcvCoinsChangeNotify";

            GG_PlayerCoinsChangeRequest request = (evt.data as GameMessage).Msg as GG_PlayerCoinsChangeRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
        }

        void _onRcvUpgradeNotify(IEvent evt)
        {
            string tag = "_onRcvUpgradeNotify";
            GG_PlayerUpgradeRequest request = (evt.data as GameMessage).Msg as GG_PlayerUpgradeRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }

            UpgradeData data = new UpgradeData();
            data.userId = (uint)request.userId;
            data.newLevel = request.newLevel;
            data.currentExp = (ulong)request.currentExp;
            data.upgradeExp = (ulong)request.upgradeExp;
            data.awardChips = request.awardChips;
            // Sets the upgrade flag and stores the data for later use; nothing is dispatched here.
            GlobalUserBaseInfo.GetInstance().SetUpgradeState(true);
            GlobalUserBaseInfo.GetInstance().SetUpgradeData(data);
        }

        void _onRcvBankruptNotify(IEvent evt)
        {
            string tag = "_onRcvBankruptNotify";

            GG_UserBankruptRequest request = (evt.data as GameMessage).Msg as GG_UserBankruptRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
            // Copies the three bankrupt counts into BankruptData and hands them to the bankrupt
            // command on the context dispatcher.
            BankruptData data = new BankruptData();
            data.m_bankruptTimes = request.bankruptTimes;
            data.m_reliefChips = request.reliefChips;
            data.m_awardTimes = request.awardTimes;
            this.dispatcher.Dispatch(MainEvent.CMD_USER_BANKRUPT, data);
        }
        void _onRcvCommonNotify(IEvent evt)
        {
            string tag = "_onRcvCommonNotify";

            GG_UserCommNotifyRequest request = (evt.data as GameMessage).Msg as GG_UserCommNotifyRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
            // Hands the notify request to the manager, which fans it out by notify type.
            this.DCNotifyMgr.NotifyCommonEvent(request);

        }
        void _onRcvCharmUpgradeNotify(IEvent evt)
        {
            string tag = "_onRcvCharmUpgradeNotify";

            GG_PlayerCharmUpgradRequest request = (evt.data as GameMessage).Msg as GG_PlayerCharmUpgradRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }
        }

        void _onRcvLoginElsewhereNotify(IEvent evt)
        {
            string tag = "_onRcvLoginElsewhereNotify";

            GG_PlayerLoginElsewhereRequest request = (evt.data as GameMessage).Msg as GG_PlayerLoginElsewhereRequest;
            if (null == request)
            {
                TFDebugLog.Error("[", tag, "]: rcv dcenter msg null");
                return;
            }

            // Only the command id is rebroadcast; no data from the request is passed on.
            m_crossDispatcher.Dispatch(GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE);

        }
        #endregion recv-io-msg


        #region io-response
        /// <summary>
        /// Completes the open handshake. A missing message or header counts as error 101, and a
        /// nonzero result passes its own code; both report through EVENT_DCENTER_OPEN and retry.
        /// </summary>
        void _onApplyTokenLoginDcenterResp(IEvent evt)
        {
            string tag = "_onApplyTokenLoginDcenterResp";

            GameMessage gameMsg = evt.data as GameMessage;
            if (null == gameMsg || null == gameMsg.Header)
            {
                TFDebugLog.Error($"[DCenterServiceMsgHandler][_onApplyTokenLoginDcenterResp]: parse GameMessage failed");

                this._handleUserTokenFailed(101);

                return;
            }
            else if (gameMsg.ResponseResult != 0)
            {
                TFDebugLog.Error($"[DCenterServiceMsgHandler][_onApplyTokenLoginDcenterResp]: response failed, ", gameMsg.ResponseResult);

                this._handleUserTokenFailed(gameMsg.ResponseResult);

                return;
            }
            // On success the token is marked accepted, the back-off is reset and any pending
            // reconnect is cancelled before status 0 is announced.
            this.DcService.IsTokenAccepted = true;
            this._reconnectCompleted();

            this.dispatcher.Dispatch(MainEvent.EVENT_DCENTER_OPEN, 0);
        }
        #endregion io-response
    }
}
