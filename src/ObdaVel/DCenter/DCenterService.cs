/*
 * Owns the single network session to the DCenter server and turns its incoming messages into
 * events. OpenSession creates a GameNetworkSession, routes its received messages to onRcvCmdMsg
 * and connects. The caller must keep calling Update so received data is processed, and
 * CloseSession drops the session and clears the token flag. Each received message first reports a
 * delay to GlobalDispatcher when it carries a send time, then passes through a handler for session
 * or login commands, and finally through dispatchMessage to listeners on the local dispatcher.
 * SendRequest and SendRequestImmediately return 0 while no session exists.
 */
using System;
using ObdaVel.Main;
using ObdaVel.Network;
using ObdaVel.Public;
using Gaple;
using  strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using GG_SystemMsg;
using GG_SystemCmd;
using GG_HallCmd;

namespace ObdaVel.DCenter
{
    public class DCenterService : IDCenterService, ISessionService
    {
        /// <summary>
        /// Stored by OpenSession(ip, port) so the parameterless OpenSession reconnects to the same
        /// host; it is empty, with port 0, until then.
        /// </summary>
        private string hostIp = string.Empty;

        private IEventDispatcher _evtDispatcher = null;
        public IEventDispatcher GlobalDispatcher = null;
        private GameNetworkSession networkSession = null;
        private ushort port;
        /// <summary>
        /// Cleared on session open, reopen and close. This class never sets it to true; that
        /// happens only through the public setter.
        /// </summary>
        private bool _TokenAccepted = false;

        public DCenterService()
            : base()
        {
            _evtDispatcher = new EventDispatcher();
        }

        private static DCenterService _Instance = null;

        public bool IsTokenAccepted { 
            get { return _TokenAccepted; } 
            set { _TokenAccepted = value; } 
        }

        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher
        {
            get { return _evtDispatcher; }
            set { _evtDispatcher = value; }
        }

        /// <summary>
        /// The finalizer closes any session still held when the object is collected.
        /// </summary>
        ~DCenterService()
        {
            CloseSession(); 
        }

        public static DCenterService GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new DCenterService();
            }
            return _Instance;
        }

        public void SetGlobalDispatcher(IEventDispatcher gDispatcher)
        {
            GlobalDispatcher = gDispatcher;
        }
        public void Update(float delta)
        {
            // Exceptions from the session are logged and swallowed, so one failed update does not
            // propagate into the caller's loop.
            try
            {
                if (networkSession != null)
                {
                    networkSession.Update(delta);
                }
            }
            catch (System.Exception ex)
            {
                TFDebugLog.Error("[", GetType(), "]: ", "Update for recv dcenter-network data", " excepition: ", ex.Message
                                     , "exType: ", ex.GetType());
                TFDebugLog.Error("exStatck: ", ex.StackTrace);
                TFDebugLog.Exception(ex);
            }
        }

        public int OpenSession()
        {
            return OpenSession(hostIp,port);
        }
        
        public int OpenSession(string ip, ushort uPort)
        {
            int ret = 0;
            // Each call puts a new session in the field. The address is stored even if creation
            // returns null, in which case the result is 0; otherwise it is Connect's result.
            networkSession = GameNetworkSession.createInstance();
            if (networkSession != null)
            { 
                networkSession._sessionName = "DcenterNetwork";
                networkSession.SetPingEnable(PropertyInfoHttpService._instance._isStatisticSwitch);
                networkSession.Dispatcher = new GameNetworkSession.DispatchFunc(onRcvCmdMsg);
                ret = networkSession.Connect(ip, uPort);
            }
            hostIp = ip;
            port = uPort;
            return ret;
        }

        public void CloseSession()
        {
            if (networkSession != null)
            {
                networkSession.Close();
                networkSession = null;
            }
            IsTokenAccepted = false;
        }
        
        public bool IsSessionConnected {
            get { return networkSession != null && networkSession.IsConnected; }
        }
        public bool IsReadyToUse {
            // Needs both a live connection and an accepted token. After an open or reopen it stays
            // false until IsTokenAccepted is set again.
            get { return IsSessionConnected && IsTokenAccepted; }
        }

        public uint SendRequest(Enum cmdType, ProtoBuf.IExtensible msg)
        {
            uint ret = 0;
            if (networkSession != null)
            {
                // The enum is converted to its numeric value, so any enum type can be passed; only
                // that number is sent as the command.
                ret = networkSession.SendRequest(Convert.ToInt32(cmdType), msg);
            }
            return ret;
        }

        public uint SendRequestImmediately(Enum cmdType, ProtoBuf.IExtensible msg)
        {
            uint ret = 0;
            if (networkSession != null)
            {
                ret = networkSession.SendRequestImmediately(Convert.ToInt32(cmdType), msg);
            }
            return ret;
        }
     
        #region  network interface
      
        public int onRcvCmdMsg(GameMessage rcvMsg)
        {
            if (rcvMsg == null)
            {
                TFDebugLog.Error("[", GetType(), "] ", "error:", "onRcvCmdMsg failed. msg is null");
                return -1;
            }

            //记录Ping结果值
            // Only a reply carries its request's send time (UTC); other messages give no delay.
            if (rcvMsg.CmdType == (int)GG_EnumSystemCmd.GG_CMD_HEARTBEAT)
            {
                // The delay is UtcNow minus the stored send time, in whole milliseconds: a message
                // stamped 250 ms ago dispatches 250. Heartbeats use the H event and all other
                // messages the R event.
                if (GlobalDispatcher != null && rcvMsg.time != default(DateTime))
                {
                    GlobalDispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_DELAY_H, (int)(DateTime.UtcNow - rcvMsg.time).TotalMilliseconds);
                }
            }
            else
            {
                if(GlobalDispatcher != null && rcvMsg.time != default(DateTime))
                {
                    GlobalDispatcher.Dispatch(MainEvent.EVENT_DCENTER_NETWORK_DELAY_R, (int)(DateTime.UtcNow - rcvMsg.time).TotalMilliseconds);
                }
            }

            // Overwritten with the local receive time after measuring, so later readers see when
            // the message arrived rather than when it was sent.
            rcvMsg.time = DateTime.Now;
            switch (rcvMsg.CmdType)
            {
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_OPEN:
                    onSessionOpen(rcvMsg);
                    break;
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE:
                    onSessionClosed(rcvMsg);
                    break;
                case (int)GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED:
                    onConnectFailed(rcvMsg);
                    break;
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN:
                    onSessionReopen(rcvMsg);
                    break;
                case (int)GG_HallCmd.GG_EnumHallCmd.GG_CMD_USER_TOKEN_LOGIN_DCENTER:
                    onUserTokenLoginGameSvrResp(rcvMsg);
                    break;
                default:
                    dispatchMessage(rcvMsg);
                    break;
            }

            return 0;
        }

        private void dispatchMessage(GameMessage msg)
        {
            if (_evtDispatcher == null)
            {
                return;
            }
            // System commands are dispatched keyed by GG_EnumSystemCmd, and every other command is
            // cast to GG_EnumHallCmd. Listeners must therefore bind to the enum type matching the
            // command. With no dispatcher the message is silently dropped.
            switch (msg.CmdType)
            {
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_OPEN:
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE:
                case (int)GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED:
                case (int)GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN:
                {
                    _evtDispatcher.Dispatch((GG_EnumSystemCmd)msg.CmdType, msg);
                    break;
                }
                default:
                    _evtDispatcher.Dispatch((GG_EnumHallCmd)msg.CmdType, msg);
                    break;
            }
        }

        private void onSessionOpen(GameMessage msg)
        {
            // Readiness is reset before listeners are notified, so IsReadyToUse is already false
            // when they react.
            this.IsTokenAccepted = false;
            dispatchMessage(msg);
        }

        private void onConnectFailed(GameMessage msg)
        {
            GG_ConnectFailedRequest ConnectFailed = msg.Msg as GG_ConnectFailedRequest;
            dispatchMessage(msg);
        }

        private void onSessionClosed(GameMessage msg)
        {
            GG_SessionCloseRequest sessionClosed = msg.Msg as GG_SessionCloseRequest;
            dispatchMessage(msg);
        }

        private void onSessionReopen(GameMessage msg)
        {
            this.IsTokenAccepted = false;
            dispatchMessage(msg);
        }

        private void onUserTokenLoginGameSvrResp(GameMessage msg)
        {
            // A zero ResponseResult enables sending on the session. The reply is dispatched either
            // way, so listeners also see failed logins.
            if (msg.ResponseResult == 0 && this.networkSession != null)
            {
                this.networkSession.EnableSendRequest();
            }
            dispatchMessage(msg);
        }
        #endregion

    }
}
