/*
 * Runs a RakNet client session to one game server: it connects with a password derived from a
 * client ID, pumps incoming packets each frame, and turns connection events into synthetic
 * messages for the dispatcher. Outgoing requests go through a FIFO queue in which only the head is
 * in flight; a reply whose command type and sequence match the head pops it and sends the next.
 * Server-initiated requests are acknowledged and deduplicated by sequence number, and a
 * heartbeater tracks liveness. On disconnect, send failure, lost heartbeat or a 15-second request
 * timeout, the peer is destroyed and rebuilt after one second, and queued requests survive to be
 * resent with new sequence numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RakNet;
using DG.Tweening;
using ObdaVel.Utils;
using ObdaVel.Network.Security;

namespace ObdaVel.Network
{
    public class GameNetworkSession
    {
        /// <summary>
        /// Receives every decoded message, plus the synthetic open, reopen, close and
        /// connect-failed messages; dispathMsg ignores the returned int.
        /// </summary>
        public delegate int DispatchFunc(GameMessage msg);

        /// <summary>
        /// Used only to label log lines.
        /// </summary>
        public string _sessionName = string.Empty;

        /// <summary>
        /// One stream reused for every send; _sendStream resets it before writing, so sends must
        /// not overlap.
        /// </summary>
        private BitStream sendBitStream;

        /// <summary>
        /// Gates recv in Update; set when a connect attempt starts and cleared by _shutdown.
        /// </summary>
        private bool bEnableRcv = false;
        private RakPeerInterface mClient = null;
        /// <summary>
        /// Static copy of the most recently initialized peer, read by the static statistics
        /// methods; cleared when any session shuts down.
        /// </summary>
        private static RakPeerInterface m_Client = null;
        public bool IsConnected = false;

        /// <summary>
        /// Set from the accept packet and used as the send target; null until connected and after
        /// shutdown.
        /// </summary>
        private SystemAddress serverSysAddr = null;

        /// <summary>
        /// Host and port are kept so _reconnect can dial the same endpoint again.
        /// </summary>
        private string _hostIp = string.Empty;
        private ushort _hostPort = 0;

        /// <summary>
        /// True from StartReconnect until the next session open or connect failure; it selects
        /// reopen over open and picks the errCode values sent on close and failure.
        /// </summary>
        private bool _isReconnecting = false;
        /// <summary>
        /// Gates per-frame queue handling; cleared on close, failure and shutdown, and set again
        /// only by EnableSendRequest.
        /// </summary>
        private bool _isHandleQueMsgEnable = false;

        /// <summary>
        /// Last sequence number used by makeRequest, which pre-increments it, so the first request
        /// after an open carries 1.
        /// </summary>
        private int msgHeaderSequence = 0;

        private Sequence m_reconnectTimer = null;

        /// <summary>
        /// Start of the current reconnect cycle; StartReconnect reports failure -9 once it is more
        /// than 30 seconds old.
        /// </summary>
        private DateTime _reconnectTime = DateTime.UtcNow;


        private NetworkHeartBeater m_heartbeater = new NetworkHeartBeater();
        private NetworkHeartBeater.NetStateChangeCallback m_netStateChangedcallback;

        /// <summary>
        /// FIFO of queued requests; index 0 is the only one that can be in flight, and a sequenceid
        /// of -1 or less means not yet sent in this connection.
        /// </summary>
        private List<GameMessage> m_sentCmdDictionary = new List<GameMessage>();
        /// <summary>
        /// Sequence the queue head was sent with; _handleQueRequest compares it with the head to
        /// tell an in-flight head from an unsent one.
        /// </summary>
        private int lastSendQueMsgSequence = -1;

        /// <summary>
        /// Highest server request sequence dispatched so far, used to drop repeats; -1 means none
        /// yet.
        /// </summary>
        private int lastReceivedRequestID = -1;

        private DispatchFunc dispatcher;

        public DispatchFunc Dispatcher
        {
            set
            {
                dispatcher = value;
            }

            get
            {
                return dispatcher;
            }
        }

        public GameNetworkSession()
        {
            bEnableRcv = false;
            mClient = null;
            IsConnected = false;
            lastReceivedRequestID = -1;
            _isHandleQueMsgEnable = false;
            sendBitStream = new BitStream();
        }
        /// <summary>
        /// Returns RAKNET_STARTED on success, -12 when no peer instance is available, or the
        /// failing StartupResult value plus one; createInstance and _reconnect both treat anything
        /// other than RAKNET_STARTED as failure.
        /// </summary>
        private int init()
        {
            mClient = RakPeerInterface.GetInstance();
            m_Client = mClient;
            if (mClient == null)
            {
                return -12;
            }
            mClient.AllowConnectionResponseIPMigration(false);
            // The peer allows one connection and one socket, since it only ever talks to a single
            // server.
            mClient.SetMaximumIncomingConnections(1);
            mClient.SetUnreliableTimeout(5000);

            StartupResult st = mClient.Startup(1, new SocketDescriptor(), 1);
            if (st != StartupResult.RAKNET_STARTED)
            {
                return (int)(st + 1);
            }
            return (int)StartupResult.RAKNET_STARTED;
        }

        /// <summary>
        /// Returns null when the peer cannot be created or started, so callers get either a ready
        /// session or nothing.
        /// </summary>
        public static GameNetworkSession createInstance()
        {
            GameNetworkSession sess = new GameNetworkSession();
            if (sess == null)
            {
                return null;
            }
            int ret = sess.init();
            if (ret != (int)StartupResult.RAKNET_STARTED)
            {
                sess = null;
                return null;
            }

            return sess;
        }

        /// <summary>
        /// Needs a key of at least 8 characters or Substring throws; it takes the last four, the
        /// middle and the first four characters, in that order, e.g. "ABCDEFGHIJ" gives the pieces
        /// "GHIJ", "EF", "ABCD".
        /// </summary>
        private string _getPwd(string key)
        {
            int keyLength = key.Length;
            string pwd = key.Substring(keyLength - 4, 4);
            string mid = key.Substring(4, keyLength - 8);
            string tail = key.Substring(0, 4);
            return StringBuilderHelper.GetString(256, new string[] { pwd, mid, tail });
        }

        /// <summary>
        /// Returns 0 when an attempt is started, already in progress or already connected;
        /// otherwise -4 for an empty host, -5 for port 0, -6 for a missing peer, or the
        /// ConnectionAttemptResult value. Success here only means the attempt began; the outcome
        /// arrives later as a packet.
        /// </summary>
        private int _connect(string hostIp, ushort port)
        {
            if (string.IsNullOrEmpty(hostIp))
            {
                Gaple.TFDebugLog.Error("Fatal Error connect: remote hostIp is invalid");
                return -4;
            }
            if (port == 0)
            {
                Gaple.TFDebugLog.Error("Fatal Error connect: remote port is 0");
                return -5;
            }

            // Stored before the peer check so a later reconnect still has the endpoint even if
            // this attempt fails.
            _hostIp = hostIp;
            _hostPort = port;


            if (mClient == null)
            {
                Gaple.TFDebugLog.Error("Fatal Error connect : client is invalid");

                return -6;
            }
            string pwd = _getPwd(NetworkSecurity.GG_CLIENT_ID);
            ConnectionAttemptResult cResult = mClient.Connect(hostIp, port, pwd, pwd.Length);

            if (cResult == ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED
                || cResult == ConnectionAttemptResult.ALREADY_CONNECTED_TO_ENDPOINT
                || cResult == ConnectionAttemptResult.CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS)
            {
                bEnableRcv = true;
                return 0;
            }

            return (int)cResult;
        }

        /// <summary>
        /// Any nonzero result is also reported to the dispatcher as a connect-failed message with
        /// that code.
        /// </summary>
        public int Connect(string hostIp, ushort port)
        {
            int ret = _connect(hostIp, port);
            if (ret != 0)
            {
                handleConnectFailed(ret);
            }
            return ret;
        }

        /// <summary>
        /// Tears the connection down for good: unlike a reconnect, it also empties the request
        /// queue, resets all sequence state and drops the dispatcher.
        /// </summary>
        public void Close()
        {
            _shutdown();
            try
            {
                if (m_sentCmdDictionary != null)
                {
                    m_sentCmdDictionary.Clear();
                }
                msgHeaderSequence = 0;
                lastSendQueMsgSequence = -1;
                lastReceivedRequestID = -1;
                Dispatcher = null;
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
        }

        /// <summary>
        /// Destroys the heartbeater and the RakNet peer and clears every flag, but leaves the
        /// request queue untouched so queued requests outlive a reconnect.
        /// </summary>
        private void _shutdown()
        {
            try
            {
                if (m_heartbeater != null)
                {
                    Gaple.TFDebugLog.DebugLog(string.Format("GameNetworkSession: {0} _shut-down . hb: {1}", _sessionName, m_heartbeater.GetHashCode()));
                    m_heartbeater.Stop();
                    m_heartbeater = null;
                }
                else
                {
                    Gaple.TFDebugLog.DebugLog(string.Format("GameNetworkSession {0} _shut-down . hb is null ", _sessionName));
                }
                IsConnected = false;
                bEnableRcv = false;
                // Cleared here, so StartReconnect must set it again after calling this method.
                _isReconnecting = false;
                _isHandleQueMsgEnable = false;

                StopReconnect();

                if (mClient != null)
                {
                    RakPeerInterface.DestroyInstance(mClient);
                    m_Client = null;
                    mClient = null;
                    serverSysAddr = null;
                }
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
        }
        public void SetPingEnable(bool bEnable)
        {
            if (mClient != null)
            {
                mClient.SetOccasionalPing(bEnable);
            }
        }
        /// <summary>
        /// While a cycle is running, a call only checks the 30-second limit; once it passes,
        /// failure -9 is reported and handleConnectFailed clears _isReconnecting, so the next call
        /// starts a fresh cycle.
        /// </summary>
        private void StartReconnect()
        {
            if (_isReconnecting)
            {
                if ((DateTime.UtcNow - _reconnectTime).Ticks > 30 * TimeSpan.TicksPerSecond)
                {
                    handleConnectFailed(-9);
                }
                return;
            }
            // Shutdown comes first because it resets _isReconnecting, which is set again on the
            // next line.
            _shutdown();

            _isReconnecting = true;
            _reconnectTime = DateTime.UtcNow;
            m_reconnectTimer = DOTween.Sequence();
            if (m_reconnectTimer == null)
            {
                handleConnectFailed(-8);
                return;
            }
            // Waits one second, then calls _reconnect on the tween's update.
            m_reconnectTimer.AppendInterval(1);
            m_reconnectTimer.AppendCallback(_reconnect);
            m_reconnectTimer.Play();
        }

        private void StopReconnect()
        {
            if (m_reconnectTimer != null)
            {
                m_reconnectTimer.Kill();
                m_reconnectTimer = null;
            }
        }

        /// <summary>
        /// Builds a new peer and dials the stored endpoint; startup failure is reported as -7, and
        /// a failed dial goes through Connect to the connect-failed message.
        /// </summary>
        private void _reconnect()
        {
            int ret = init();
            if (ret != (int)StartupResult.RAKNET_STARTED)
            {
                handleConnectFailed(-7);
                return;
            }

            if (m_sentCmdDictionary != null)
            {
                Gaple.TFDebugLog.DebugLog(string.Format("_re-connect start : cmdDic count: {0}", m_sentCmdDictionary.Count));
                for (int i = 0; i < m_sentCmdDictionary.Count; ++i)
                {
                    GameMessage msg = m_sentCmdDictionary[i];
                    if (msg != null && msg.Header != null)
                    {
                        Gaple.TFDebugLog.DebugLog(string.Format("_re-connect: cmdDic idx[ {0} ]: cmdType[ {1} ], seq: [ {2} ] ", i, msg.Header.cmdtype, msg.Header.sequenceid));
                    }
                }
            }
            Connect(_hostIp, _hostPort);
        }

        public void SetNetworkStateChangedCallback(NetworkHeartBeater.NetStateChangeCallback callback)
        {
            m_netStateChangedcallback = callback;
        }
        /// <summary>
        /// Must be called each frame: it drains received packets, then gives the request queue a
        /// chance to send or time out.
        /// </summary>
        public void Update(float delta)
        {
            if (bEnableRcv)
            {
                recv();
            }

            if (_isHandleQueMsgEnable)
            {
                _handleQueRequest();
            }
        }

        /// <summary>
        /// Drains every pending packet. mClient is rechecked on each pass because handling a packet
        /// can run a session close, whose reconnect destroys the peer. In that case the loop stops
        /// and the packet is not handed back to a destroyed peer.
        /// </summary>
        private void recv()
        {
            if (mClient == null)
            {
                Gaple.TFDebugLog.Error("Recv failed.  client is invalid or destroyed");
                return;
            }
            while (true)
            {
                if (mClient == null)
                {
                    break;
                }
                Packet p = mClient.Receive();
                if (p == null)
                {
                    break;
                }

                _handlePacket(p);

                if (mClient != null)
                {
                    mClient.DeallocatePacket(p);
                }
            }
        }

        private byte _getPacketIdentifier(Packet p)
        {
            return p.data[0];
        }

        /// <summary>
        /// The first byte selects the action: user data is decoded, accept and already-connected
        /// open the session, disconnect, lost and banned close it and start a reconnect, rejections
        /// report a connect failure with the byte as code, and pings are ignored.
        /// </summary>
        private void _handlePacket(Packet p)
        {
            if (p == null || p.length < 1)
            {
                Gaple.TFDebugLog.Error("invalid net pkt.");
                return;
            }

            byte id = _getPacketIdentifier(p);
            switch (id)
            {
                case (byte)DefaultMessageIDTypes.ID_USER_PACKET_ENUM:
                    {
                        // Skips the identifier byte that _sendStream prepends on the other side.
                        _handleUserMsg(p.data, 1, (int)p.length - 1);
                    }
                    break;
                case (byte)DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED://16
                    // Must be recorded before any send, since _sendStream targets this address.
                    serverSysAddr = p.systemAddress;
                    handleSessionOpen(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION://21
                    handleSessionClose(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_CONNECTION_LOST://22
                    handleSessionClose(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_CONNECTED_PING://0
                    break;
                case (byte)DefaultMessageIDTypes.ID_UNCONNECTED_PING://1
                    break;
                case (byte)DefaultMessageIDTypes.ID_ALREADY_CONNECTED://18
                    handleSessionOpen(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_INCOMPATIBLE_PROTOCOL_VERSION:
                    Gaple.TFDebugLog.Error("Client：", "ID_INCOMPATIBLE_PROTOCOL_VERSION");
                    handleConnectFailed(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_CONNECTION_BANNED://23
                    Gaple.TFDebugLog.Error("Client：ID_CONNECTION_BANNED We are banned from this server");
                    handleSessionClose(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED:
                    handleConnectFailed(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_NO_FREE_INCOMING_CONNECTIONS://20
                    Gaple.TFDebugLog.Error("Client：", "ID_NO_FREE_INCOMING_CONNECTIONS");
                    handleConnectFailed(id);
                    break;
                case (byte)DefaultMessageIDTypes.ID_INVALID_PASSWORD://24
                    Gaple.TFDebugLog.Error("Client：", "ID_INVALID_PASSWORD");
                    handleConnectFailed(id);
                    break;
                default:
                    Gaple.TFDebugLog.Error("Client rcv unknown data, id: ", id);
                    break;
            }
        }

        private void dispathMsg(GameMessage msg)
        {
            if (Dispatcher != null)
            {
                Dispatcher(msg);
            }
        }

        /// <summary>
        /// Server requests are always acknowledged but dispatched only when new, heartbeat replies
        /// retune the heartbeater, and anything else is treated as a reply to the queue head.
        /// </summary>
        private void _notifyMsg(GameMessage rcvMsg)
        {
            if (rcvMsg == null || rcvMsg.Header == null)
            {
                Gaple.TFDebugLog.Error("_notifyMsg invalid rcvMsg");
                return;
            }

            if (GameNetworkPacker.isRequest(rcvMsg.Type))
            {
                ackRequest(rcvMsg.CmdType, rcvMsg.Type, rcvMsg.Header.sequenceid);
                //dispatch msg
                if (rcvMsg.Header.sequenceid > lastReceivedRequestID || Math.Abs(rcvMsg.Header.sequenceid - lastReceivedRequestID) > 10)
                {
                    lastReceivedRequestID = rcvMsg.Header.sequenceid;
                    dispathMsg(rcvMsg);
                }
            }
            else if (GameNetworkPacker.isHeartbeat(rcvMsg.Type))
            {
                if (m_heartbeater != null)
                {
                    m_heartbeater.OnResponse();
                    GG_SystemMsg.GG_HeartbeatResponse heartbt = rcvMsg.Msg as GG_SystemMsg.GG_HeartbeatResponse;
                    if (heartbt != null)
                    {
                        m_heartbeater.HeartbeatInterval = heartbt.interval;
                    }
                }
                dispathMsg(rcvMsg);
            }
            else
            {
                bool isDispathMsg = true;
                if (m_sentCmdDictionary != null && m_sentCmdDictionary.Count > 0)
                {
                    // Only the head can match, since it is the only request in flight; a reply
                    // that matches nothing is still dispatched below.
                    isDispathMsg = false;
                    GameMessage msg = null;
                    int sequenceId = rcvMsg.Header.sequenceid;
                    msg = m_sentCmdDictionary[0];
                    if (msg != null && msg.Header != null && msg.Header.cmdtype == rcvMsg.CmdType && msg.Header.sequenceid == sequenceId)
                    {
                        // The reply carries its request's send time (UTC), from which the services
                        // measure the delay.
                        rcvMsg.time = msg.time;
                        m_sentCmdDictionary.RemoveAt(0);
                        isDispathMsg = true;
                        // Sending the next request right away keeps the queue moving without
                        // waiting for the next Update.
                        _sendRequest();
                    }
                }

                dispathMsg(rcvMsg);
            }
        }

        /// <summary>
        /// Messages that fail to decode are dropped silently; a decoded one counts as proof of life
        /// for the heartbeater before it is handled.
        /// </summary>
        private void _handleUserMsg(byte[] buffer, int offset, int bufLen)
        {
            GameMessage rcvMsg = null;
            int ret = GameNetworkPacker.decode(buffer, offset, bufLen, out rcvMsg);
            if (ret != 0 || rcvMsg == null)
            {
                return;
            }
            if (m_heartbeater != null)
            {
                m_heartbeater.NotifyReceived();
            }
            _notifyMsg(rcvMsg);
        }

        /// <summary>
        /// Runs each frame when enabled. A head whose sequence equals the last one sent is in
        /// flight and only checked against a 15-second timeout that triggers a reconnect. Any other
        /// head, such as one reset to -1 by a reopen, is sent.
        /// </summary>
        private void _handleQueRequest()
        {
            if (m_sentCmdDictionary == null || m_sentCmdDictionary.Count <= 0)
            {
                return;
            }
            DateTime timeNow = DateTime.UtcNow;
            GameMessage msg = m_sentCmdDictionary[0];
            if (msg == null || msg.Header == null)
            {
                // A null entry would block the queue forever, so it is discarded.
                m_sentCmdDictionary.RemoveAt(0);
                return;
            }

            if ((msg.Header.sequenceid == lastSendQueMsgSequence) && lastSendQueMsgSequence > 0)
            {
                DateTime sendMsgDateTime = msg.time;
                TimeSpan ts = timeNow - sendMsgDateTime;
                Int64 tickTime = ts.Ticks;
                bool isTimeout = tickTime > 15 * TimeSpan.TicksPerSecond;//15 seconds
                if (isTimeout)
                {
                    Gaple.TFDebugLog.DebugLog(string.Format("GameNetworkSession {0} _handleQueRequest timeout and will reconnect. heartbt: {1}", _sessionName, m_heartbeater.GetHashCode()));
                    //reconnect when timeout
                    StartReconnect();
                }
            }
            else
            {
                _sendRequest();
            }
        }

        /// <summary>
        /// On DISCONNECTED the heartbeater is stopped and dropped before the close, so the
        /// forwarded callback receives a null heartbeater in that case.
        /// </summary>
        private void _onNetworkStateChanged(NetworkHeartBeater hb, NetworkStateLevel state)
        {
            if (state == NetworkStateLevel.DISCONNECTED)
            {
                bool isMhbNull = (null == m_heartbeater);
                Gaple.TFDebugLog.DebugLog(string.Format("{0} _onNetworkStateChanged: state: DISCONNECTED, mhbIsNull: {1}, onEventHb: {2}", _sessionName, isMhbNull, hb.GetHashCode()));
                if (m_heartbeater != null)
                {
                    Gaple.TFDebugLog.DebugLog(string.Format("{0} _onNetworkStateChanged: state: DISCONNECTED, m_heartbeater: {1}", _sessionName, m_heartbeater.GetHashCode()));
                    m_heartbeater.Stop();
                    m_heartbeater = null;
                }
                // -10 marks a heartbeat loss; the close also starts a reconnect.
                handleSessionClose(-10);
            }

            if (m_netStateChangedcallback != null)
            {
                m_netStateChangedcallback(m_heartbeater, state);
            }
        }

        /// <summary>
        /// An existing heartbeater is stopped and restarted rather than replaced; a new one is
        /// created only after shutdown or disconnect has nulled it.
        /// </summary>
        private void _initHeartbeater()
        {
            if (m_heartbeater != null)
            {
                Gaple.TFDebugLog.DebugLog(string.Format("{0} _initHeartbeater:  m_heartbeater: {1} stop ", _sessionName, m_heartbeater.GetHashCode()));
                m_heartbeater.Stop();
            }
            if (m_heartbeater == null)
            {
                m_heartbeater = new NetworkHeartBeater();
                Gaple.TFDebugLog.DebugLog(string.Format("{0} _initHeartbeater:  create a new heartbeater: {1}", _sessionName, m_heartbeater.GetHashCode()));
            }

            if (m_heartbeater != null)
            {
                m_heartbeater.SetNetworkStateChangedCallback(_onNetworkStateChanged);
                m_heartbeater.SetSendHeartbeatCallback(sendHeartbeat);
                m_heartbeater.Start();
            }
        }

        /// <summary>
        /// Resumes queue handling after an open or reopen and sends the head at once rather than
        /// waiting for the next frame.
        /// </summary>
        public void EnableSendRequest()
        {
            _isHandleQueMsgEnable = true;
            _sendRequest();
        }

        private void handleSessionOpen(int code)
        {
            // Sequence counters restart with every connection, so queued messages must take new
            // numbers.
            IsConnected = true;
            //sequenceid must be equal flag.
            msgHeaderSequence = 0;
            lastSendQueMsgSequence = -1;
            _initHeartbeater();
            if (_isReconnecting)
            {
                if (m_sentCmdDictionary != null)
                {
                    Gaple.TFDebugLog.DebugLog("_re-connect reopen : cmdDic count: ", m_sentCmdDictionary.Count);
                    for (int i = 0; i < m_sentCmdDictionary.Count; ++i)
                    {
                        GameMessage msg = m_sentCmdDictionary[i];
                        if (msg != null && msg.Header != null)
                        {
                            Gaple.TFDebugLog.DebugLog("_re-connect reopen : cmdDic idx[ ", i, "]: cmdType[ ", msg.Header.cmdtype, " ], seq: [ ", msg.Header.sequenceid, " ] ");
                            // -1 marks the message as unsent, so _sendRequest will resend it with
                            // a sequence from the new connection.
                            msg.Header.sequenceid = -1;
                        }
                    }
                }
                //reset all
                _isReconnecting = false;

                GG_MsgHeader.GG_Header headr = new GG_MsgHeader.GG_Header();
                headr.responseResult = code;
                headr.cmdtype = Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN);

                ProtoBuf.IExtensible reopenMsg = GGGameMsgFactory.makeRequest(headr.cmdtype);
                GameMessage rsp = new GameMessage(headr, reopenMsg);

                dispathMsg(rsp);
            }
            else
            {
                //reset all
                if (m_sentCmdDictionary != null)
                {
                    m_sentCmdDictionary.Clear();
                }
                lastReceivedRequestID = -1;

                GG_MsgHeader.GG_Header headr = new GG_MsgHeader.GG_Header();
                headr.responseResult = code;
                headr.cmdtype = Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_OPEN);

                ProtoBuf.IExtensible msg = GGGameMsgFactory.makeRequest(headr.cmdtype);
                GameMessage rsp = new GameMessage(headr, msg);

                dispathMsg(rsp);
            }

        }

        /// <summary>
        /// Reports the close, with errCode -2 during a reconnect cycle and -3 otherwise, then calls
        /// StartReconnect, which either begins a cycle or, if one is running, checks its 30-second
        /// limit.
        /// </summary>
        private void handleSessionClose(int code)
        {
            Gaple.TFDebugLog.DebugLog(string.Format("GameNetworkSession {0}, handle-SessionClose, code: {1} ", _sessionName, code));
            IsConnected = false;
            _isHandleQueMsgEnable = false;
            GG_MsgHeader.GG_Header headr = new GG_MsgHeader.GG_Header();
            headr.responseResult = code;
            headr.cmdtype = Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE);

            GG_SystemMsg.GG_SessionCloseRequest msg = GGGameMsgFactory.makeRequest(headr.cmdtype) as GG_SystemMsg.GG_SessionCloseRequest;
            if (msg != null)
            {
                msg.errCode = _isReconnecting ? -2 : -3;
            }
            GameMessage rsp = new GameMessage(headr, msg);

            dispathMsg(rsp);

            StartReconnect();
        }

        /// <summary>
        /// Reports the failure, with errCode -1 during a reconnect cycle and -3 otherwise, and ends
        /// the cycle; it does not schedule another attempt itself.
        /// </summary>
        private void handleConnectFailed(int code)
        {
            IsConnected = false;
            _isHandleQueMsgEnable = false;
            GG_MsgHeader.GG_Header headr = new GG_MsgHeader.GG_Header();
            headr.responseResult = code;
            headr.cmdtype = Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED);

            GG_SystemMsg.GG_ConnectFailedRequest msg = GGGameMsgFactory.makeRequest(headr.cmdtype) as GG_SystemMsg.GG_ConnectFailedRequest;
            if (msg != null)
            {
                msg.errCode = _isReconnecting ? -1 : -3;
            }
            _isReconnecting = false;
            GameMessage rsp = new GameMessage(headr, msg);

            dispathMsg(rsp);
        }

        private byte[] makeRequest(int cmdType, int type, ProtoBuf.IExtensible inputMsg)
        {
            // Every request, heartbeats and immediate sends included, uses up a sequence number;
            // with the counter at 4, this call encodes 5 and leaves the counter at 5.
            byte[] stream = GameNetworkPacker.encode(cmdType, type, 0, msgHeaderSequence += 1, inputMsg);
            return stream;
        }

        private byte[] makeResponse(int cmdType, int type, int result, int sequence, ProtoBuf.IExtensible inputMsg)
        {
            byte[] stream = GameNetworkPacker.encode(cmdType, type, result, sequence, inputMsg);
            return stream;
        }

        private byte[] makeRequest(int cmdType, ProtoBuf.IExtensible msg)
        {
            if (msg == null)
            {
                return null;
            }

            byte[] stream = makeRequest(cmdType, Convert.ToInt32(GG_MsgType.GG_EnumMsgType.GG_ASYN_REQUEST), msg);
            return stream;
        }

        /// <summary>
        /// Returns 0 when there is no queue, the send result when the queue was empty and the
        /// request went out at once, or 1 when it was only queued behind others.
        /// </summary>
        public uint SendRequest(int cmdType, ProtoBuf.IExtensible msg)
        {
            uint ret = 0;
            if (m_sentCmdDictionary == null)
            {
                Gaple.TFDebugLog.Error("[SendRequestFailed]: invalid cmd queue");
                return ret;
            }
            GameMessage gMsg = new GameMessage(new GG_MsgHeader.GG_Header { cmdtype = cmdType, sequenceid = -1 }, msg);
            if (m_sentCmdDictionary.Count <= 0)
            {
                m_sentCmdDictionary.Add(gMsg);
                ret = _sendRequest();
            }
            else
            {
                m_sentCmdDictionary.Add(gMsg);
                ret = 1;
            }
            return ret;
        }
        /// <summary>
        /// Sends the head only if it has not been sent in this connection, so repeated calls while
        /// a request is in flight do nothing and return 0.
        /// </summary>
        public uint _sendRequest()
        {
            uint ret = 0;
            if (m_sentCmdDictionary == null)
            {
                Gaple.TFDebugLog.Error("[SendRequestFailed]: invalid cmd queue");
                return ret;
            }

            if (m_sentCmdDictionary.Count <= 0)
            {
                return ret;
            }
            GameMessage gMsg = m_sentCmdDictionary[0];
            if (gMsg == null || gMsg.Header == null || gMsg.Msg == null)
            {
                Gaple.TFDebugLog.Error("[SendRequestFailed]: invalid queue first msg");
                m_sentCmdDictionary.RemoveAt(0);
                return ret;
            }

            if (gMsg.Header.sequenceid <= 0)
            {
                // The send time is used for the 15-second timeout and is copied onto the matching
                // reply.
                gMsg.time = DateTime.UtcNow;
                ret = _sendRequestImmediately(gMsg.CmdType, gMsg.Msg);
                // makeRequest has just incremented the counter, so this reads back the sequence
                // the head was sent with.
                gMsg.Header.sequenceid = msgHeaderSequence;
                lastSendQueMsgSequence = gMsg.Header.sequenceid;
            }
            return ret;
        }

        /// <summary>
        /// Skips the queue: no reply matching or timeout, though it still uses up a sequence
        /// number, so queued and immediate requests share one numbering.
        /// </summary>
        public uint SendRequestImmediately(int cmdType, ProtoBuf.IExtensible msg)
        {
            return _sendRequestImmediately(cmdType, msg);
        }

        private uint _sendRequestImmediately(int cmdType, ProtoBuf.IExtensible msg)
        {
            try
            {
                // A null message yields a null stream, so reading its Length throws; the catch
                // logs it and 0 is returned without closing the session.
                byte[] stream = makeRequest(cmdType, msg);
                uint ret = _send(stream, Convert.ToUInt32(stream.Length), PacketPriority.IMMEDIATE_PRIORITY);
                return ret;
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
            return 0;
        }

        private uint sendResponse(int cmdType, int reqType, int reqSequence, ProtoBuf.IExtensible msg)
        {
            try
            {
                if (msg == null)
                {
                    return Convert.ToUInt32(-1);
                }
                // The XOR flips the request bit off (it is set on any request) and the OR sets the
                // response bit; the reply echoes the request's sequence with result 0.
                int type = (reqType ^ Convert.ToInt32(GG_MsgType.GG_EnumMsgType.GG_REQUEST_MASK))
                    | Convert.ToInt32(GG_MsgType.GG_EnumMsgType.GG_RESPONSE_MASK);

                byte[] stream = makeResponse(cmdType, type, 0, reqSequence, msg);
                uint ret = _send(stream, Convert.ToUInt32(stream.Length), PacketPriority.HIGH_PRIORITY);
                return ret;
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
            return 0;
        }

        //ack request
        private void ackRequest(int cmdType, int reqType, int reqSequence)
        {
            try
            {
                ProtoBuf.IExtensible msg = GGGameMsgFactory.makeCommonResponse();
                sendResponse(cmdType, reqType, reqSequence, msg);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
        }

        //heart beat start
        private byte[] makeHeartbeat()
        {
            ProtoBuf.IExtensible msg = GGGameMsgFactory.makeRequest(Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_HEARTBEAT));
            byte[] stream = makeRequest(Convert.ToInt32(GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_HEARTBEAT),
                                Convert.ToInt32(GG_MsgType.GG_EnumMsgType.GG_HEARTBEAT_REQUEST), msg);
            return stream;
        }

        private void sendHeartbeat()
        {
            try
            {
                byte[] stream = makeHeartbeat();
                _send(stream, Convert.ToUInt32(stream.Length), PacketPriority.IMMEDIATE_PRIORITY);
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
        }
        //heart beat end

        private uint _sendStream(byte[] stream, uint lenth, PacketPriority prio)
        {
            //check stream
            if (stream == null)
            {
                Gaple.TFDebugLog.Error("stream to send is null ");
                return 0;
            }
            //check sender
            if (mClient == null)
            {
                return 0;
            }
            uint res = 0;
            try
            {
                sendBitStream.Reset();
                // The user-packet identifier lets the receiving side route the payload to message
                // decoding, as _handlePacket does here.
                sendBitStream.Write((byte)DefaultMessageIDTypes.ID_USER_PACKET_ENUM);
                sendBitStream.Write(stream, lenth);

                // Reliable ordered on channel 0, so requests arrive in send order.
                res = mClient.Send(sendBitStream, prio, PacketReliability.RELIABLE_ORDERED, (char)0, serverSysAddr, false);

                if (res > 0 && m_heartbeater != null)
                {
                    // Only successful sends count as outgoing activity for the heartbeater.
                    m_heartbeater.NotifySent();
                }
            }
            catch (Exception e)
            {
                res = 0;
                Gaple.TFDebugLog.Exception(e);
            }

            return res;
        }

        /// <summary>
        /// A failed send is treated as a lost connection: it dispatches a close with code -11 and
        /// starts a reconnect, so even sending before a peer exists triggers this.
        /// </summary>
        private uint _send(byte[] stream, uint lenth, PacketPriority prio)
        {
            uint ret = _sendStream(stream, lenth, prio);
            if (ret == 0)
            {
                handleSessionClose(-11);
            }

            return ret;
        }

        /// <summary>
        /// Reads the shared static peer, not a particular session, and reports on the connection at
        /// index 0; returns -1 when no peer exists.
        /// </summary>
        public static int GetNetworkAveragePing()
        {
            int averagePing = -1;
            if (m_Client != null)
            {
                RakNetStatistics raknetStatic = m_Client.GetStatistics(m_Client.GetSystemAddressFromIndex(0));
                if (raknetStatic != null)
                {
                    averagePing = m_Client.GetAveragePing(m_Client.GetSystemAddressFromIndex(0));
                }
            }
            return averagePing;
        }

        /// <summary>
        /// Returns 0 when no peer or statistics are available, so 0 cannot be told apart from no
        /// data.
        /// </summary>
        public static float GetNetworkLossPackage()
        {
            float packageLossRate = 0f;
            if (m_Client != null)
            {
                RakNetStatistics raknetStatic = m_Client.GetStatistics(m_Client.GetSystemAddressFromIndex(0));
                if (raknetStatic != null)
                {
                    packageLossRate = raknetStatic.packetlossTotal;
                }

            }
            return packageLossRate;
        }

        public static void NetworkStateDetail()
        {
            if (m_Client != null)
            {
                RakNetStatistics raknetStatic = m_Client.GetStatistics(m_Client.GetSystemAddressFromIndex(0));
                if (raknetStatic != null)
                {
                    string statsStr;
                    RakNet.RakNet.StatisticsToString(raknetStatic, out statsStr, 2);
                    System.Text.StringBuilder sb = new System.Text.StringBuilder("MinPing:  ");
                    sb.Append(m_Client.GetLowestPing((RakNet.AddressOrGUID)m_Client.GetSystemAddressFromIndex(0)));
                }
            }
        }
    }
}
