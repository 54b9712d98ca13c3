/*
 * Tracks connection health. After Start, a DOTween sequence calls _checkNetwork once a second. It
 * turns the ticks since an unanswered heartbeat into GOOD, BAD or DISCONNECTED and reports changes
 * through the state callback. It also asks the owner to send a heartbeat once traffic has been
 * idle for the interval. NotifyReceived and NotifySent refresh the idle timestamps, and OnResponse
 * clears the pending wait. Reaching DISCONNECTED makes it stop itself and drop both callbacks.
 */
using UnityEngine;
using System;
using ObdaVel.Utils;
using DG.Tweening;

namespace ObdaVel.Network
{
    public class NetworkHeartBeater
    {
        private static int HEARTBEAT_INTERVEL = 3;
        
        public delegate void NetStateChangeCallback(NetworkHeartBeater hg, NetworkStateLevel state);

        public delegate void SendHeartbeatCallback();

        /// <summary>
        /// Only Connecting lets _checkNetwork evaluate the wait counter; ToStart and ToStop are
        /// held only while Start or Stop runs.
        /// </summary>
        enum WorkingState
        {
            None = 0,
            ToStart,
            ToStop,
            Connecting,
        }

        public NetworkHeartBeater()
        {
            m_tag = string.Empty;

            m_hbInterval = HEARTBEAT_INTERVEL;
            m_recvLastMsgTime = Convert.ToInt32(FormatTime.CurrentDateTimeToTime_T());
            m_sendLastMsgTime = m_recvLastMsgTime;
            m_sendHeartbeatTime = 0;
            m_toWait = 0;

            m_workState = WorkingState.None;
            m_networkStateLevel = NetworkStateLevel.WORST;
            m_stateChangedCallback = null;
            m_sendCallback = null;
            m_sendTimer = null;
        }

        /// <summary>
        /// Start resets this to HEARTBEAT_INTERVEL, so a value set before Start is lost; set it
        /// after Start to change the pace.
        /// </summary>
        public int HeartbeatInterval
        {
            get { return m_hbInterval; }
            set { m_hbInterval = value; }
        }

        ~NetworkHeartBeater()
        {

        }

        public void setTag(string tag)
        {
            m_tag = tag;
        }

        ///////////////////////////////////////////////////////////////////////
        //  public functions
        ///////////////////////////////////////////////////////////////////////

        public void Start()
        {
            // Resetting every timestamp to now makes the first heartbeat wait a full interval, and
            // WORST makes the first tick, with no wait pending, report GOOD as a change.
            m_workState = WorkingState.ToStart;

            m_hbInterval = HEARTBEAT_INTERVEL;
            int CurTime = Convert.ToInt32(FormatTime.CurrentDateTimeToTime_T());
            m_recvLastMsgTime = CurTime;
            m_sendLastMsgTime = CurTime;
            m_sendHeartbeatTime = CurTime;
            m_toWait = 0;
            m_networkStateLevel = NetworkStateLevel.WORST;

            // Any earlier sequence is killed first, so calling Start twice does not leave two
            // loops ticking.
            _resetTimer();

            m_workState = WorkingState.Connecting;
        }

        /// <summary>
        /// Because both callbacks are cleared, a restart after Stop, including the automatic stop
        /// on DISCONNECTED, must register them again.
        /// </summary>
        public void Stop()
        {
            m_workState = WorkingState.ToStop;

            _stopTimer();

            m_toWait = 0;
            m_sendCallback = null;
            m_stateChangedCallback = null;
            m_workState = WorkingState.None;
        }

        public void NotifyReceived()
        {
            m_recvLastMsgTime = Convert.ToInt32(FormatTime.CurrentDateTimeToTime_T());
        }

        public void NotifySent()
        {
            m_sendLastMsgTime = Convert.ToInt32(FormatTime.CurrentDateTimeToTime_T());
        }

        public void OnResponse()
        {
            m_toWait = 0;
        }

        public void SetNetworkStateChangedCallback(NetStateChangeCallback callback)
        {
            m_stateChangedCallback = callback;
        }

        public void SetSendHeartbeatCallback(SendHeartbeatCallback callback)
        {
            m_sendCallback = callback;
        }

        /// <summary>
        /// A heartbeat is sent only when inbound or outbound traffic has been idle for the interval
        /// and the last heartbeat is at least that old; with interval 3, last receive at 100 and
        /// last heartbeat at 99, a tick at 103 sends and records 103.
        /// </summary>
        private void _sendHeartbeat()
        {
            int CurTime = Convert.ToInt32(FormatTime.CurrentDateTimeToTime_T());

            // The difference is clamped at zero, so a timestamp later than now counts as no idle
            // time.
            int RecvDiff = Math.Max(CurTime - m_recvLastMsgTime, 0);
            int SendDiff = Math.Max(CurTime - m_sendLastMsgTime, 0);
            int HeartbeatDiff = CurTime - m_sendHeartbeatTime;

            if (RecvDiff >= m_hbInterval || SendDiff >= m_hbInterval)
            {
                if (HeartbeatDiff >= m_hbInterval)
                {
                    if (m_sendCallback != null)
                    {
                        m_sendCallback();
                    }

                    // A wait starts only when none is pending, so repeated unanswered heartbeats
                    // keep counting from the first one.
                    if (m_toWait <= 0)
                    {
                        m_toWait = 1;
                    }

                    m_sendHeartbeatTime = CurTime;
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////
        //  private functions
        ///////////////////////////////////////////////////////////////////////

        private void _resetTimer()
        {
            _stopTimer();

            // A one-second interval, then the check, looped endlessly by SetLoops(-1), gives one
            // _checkNetwork call per second until the sequence is killed.
            m_sendTimer = DOTween.Sequence();
            if (m_sendTimer != null)
            {
                m_sendTimer.AppendInterval(1.0f);
                m_sendTimer.AppendCallback(_checkNetwork);
                m_sendTimer.SetLoops(-1);
                m_sendTimer.Play();
            }
        }

        private void _stopTimer()
        {
            if (m_sendTimer != null)
            {
                m_sendTimer.Kill();
                m_sendTimer = null;
            }
        }

        private void _checkNetwork()
        {
            if (m_workState == WorkingState.Connecting)
            {
                // A heartbeat sets the wait to 1; three unanswered ticks bring it to 4, giving
                // BAD, and six bring it to 7, giving DISCONNECTED.
                if (m_toWait > 0)
                {
                    m_toWait++;
                }

                NetworkStateLevel level;
                if (m_toWait >= 7)
                {
                    level = NetworkStateLevel.DISCONNECTED;
                }
                else if (m_toWait >= 4)
                {
                    level = NetworkStateLevel.BAD;
                }
                else
                {
                    level = NetworkStateLevel.GOOD;
                }

                if (m_networkStateLevel != level)
                {
                    m_networkStateLevel = level;
                    if (m_stateChangedCallback != null)
                    {
                        m_stateChangedCallback.Invoke(this, level);
                    }
                }
            }

            // Once the level is DISCONNECTED, Stop kills this sequence and clears the callbacks.
            if (isOnline())
            {
                _sendHeartbeat();
            }
            else
            {
                this.Stop();
            }
        }

        private bool isOnline()
        {
            return NetworkStateLevel.DISCONNECTED != m_networkStateLevel;
        }

        private string m_tag = string.Empty;

        private int m_hbInterval;           // Heartbeat interval
        private int m_recvLastMsgTime;      // Timestamp of last-time message received
        private int m_sendLastMsgTime;      // Timestamp of last-time message sent
        private int m_sendHeartbeatTime;    // Timestamp of last-time heart-beat sent
        /// <summary>
        /// 0 means no heartbeat awaits a reply; otherwise it is 1 plus the ticks since that
        /// heartbeat was sent.
        /// </summary>
        private int m_toWait;               // response waiting time

        private WorkingState m_workState;

        private NetworkStateLevel m_networkStateLevel;
        private NetStateChangeCallback m_stateChangedCallback;
        private SendHeartbeatCallback m_sendCallback = null; // 发送心跳包回调

        private Sequence m_sendTimer; // 定时检查网络定时器
    }
}
