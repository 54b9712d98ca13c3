/*
 * Runs table commands one at a time through TableState. A CtrlCommand holding a CommandHandlerV is
 * passed to AppendCmd, and CommandDelegateMgr runs it. The manager then pauses until something
 * calls Resume. Resume comes from one-shot DOTween timers in StateTimer: TableState arms one 0.05
 * s after each command, and ActionState and RoundState commands arm them with delays carried by
 * the event. Each GAME_UPDATE event drains at most one queued command and advances a watchdog that
 * reports a command left unhandled too long. Service messages are forwarded to the FSM dispatcher,
 * keyed by command type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using UnityEngine;
using ObdaVel.Network;


namespace Gaple.Table
{
    public class ActionStateCommand : EventCommand
    {
        [Inject]
        public ITableState tableState { get; set; }

        public override void Execute()
        {
            // The event data must be a boxed float.
            float delay = (float)evt.data;
            // Delays at or under 0.05 s become 0.05. Larger delays gain a 0.1 s margin, so 0.3
            // becomes 0.4.
            delay = delay <= 0.05f ? 0.05f : delay + 0.1f;
            // This timer is unforced, so it is dropped when the pending resume timer's duration is
            // equal or longer.
            tableState.SetStateEventTimer(delay, () => { tableState.Resume(); }, false);
        }
    }

    /// <summary>
    /// Same as ActionStateCommand, but forced: it always replaces the pending resume timer, even a
    /// longer one.
    /// </summary>
    public class ForcedActionStateCommand : EventCommand
    {
        [Inject]
        public ITableState tableState { get; set; }

        public override void Execute()
        {
            float delay = (float)evt.data;
            delay = delay <= 0.05f ? 0.05f : delay + 0.1f;
            tableState.SetStateEventTimer(delay, () => { tableState.Resume(); }, true);
        }
    }

    /// <summary>
    /// Wraps a CmdHandlerV delegate. TableState.handleCmd only invokes handlers of this type,
    /// passing the command's tag and extension info.
    /// </summary>
    public class CommandHandlerV : ICommandHandler
    {
        CmdHandlerV handler;

        CommandHandlerV(CmdHandlerV hdlr)
        {
            handler = hdlr;
        }

        public static CommandHandlerV Create(CmdHandlerV hdlr)
        {
            return new CommandHandlerV(hdlr);
        }

        public CmdHandlerV Handler { get { return handler; } set { handler = value; } }
    }

    /// <summary>
    /// A queue entry pairing a handler with a tag and optional extra data; both are handed to the
    /// handler when the entry runs.
    /// </summary>
    public class CtrlCommand : ICommandDelegate
    {

        private ICommandHandler m_cmdHandler;																	//function-handler   should not be null
        private string m_tag                                    = string.Empty;	    //used to indicate what-to-do for delegate
        private object m_extensionInfo;                                                             //wrapper of extended param if any.

        private CtrlCommand(ICommandHandler handler, string tag, object ext) { m_cmdHandler = handler; m_tag = tag; m_extensionInfo = ext; }

        public static CtrlCommand Create(ICommandHandler handler, string tag, object ext)
        {
            return new CtrlCommand(handler, tag, ext);
        }

        public static CtrlCommand Create(ICommandHandler handler, string tag)
        {
            return new CtrlCommand(handler, tag, null);
        }

        /// <summary>
        /// The shorter overloads default the tag to an empty string and the extra data to null.
        /// </summary>
        public static CtrlCommand Create(ICommandHandler handler)
        {
            return new CtrlCommand(handler, string.Empty, null);
        }

        public ICommandHandler Handler { get { return m_cmdHandler; } set { m_cmdHandler = value; } }

        public string Tag { get { return m_tag; } set { m_tag = value; } }

        public object ExtensionInfo { get { return m_extensionInfo; } set { m_extensionInfo = value; } }
    }

    /// <summary>
    /// cmd queue delegate
    /// </summary>
    public class CommandDelegateMgr
    {
        /// <summary>
        /// While true, AppendCmd only queues and Process does nothing.
        /// </summary>
        private bool m_cmdProcessPaused                         = false;
        private List<ICommandDelegate> m_cmdQueue = new List<ICommandDelegate>();


        public CommandDelegateMgr() { }

        public void Reset()
        {
            m_cmdProcessPaused = false;
            m_cmdQueue.Clear();
        }

        public void setCallback(handleCallback callback)
        {
            cmdCallback = callback;
        }

        public void Pause() { m_cmdProcessPaused = true; }

        public void Resume() { m_cmdProcessPaused = false; }

        public delegate void handleCallback(ICommandDelegate cmd);
        private handleCallback cmdCallback;

        /// <summary>
        /// Pausing before the callback means every command holds the queue until an explicit
        /// Resume, which the callback itself may schedule.
        /// </summary>
        private void handleCmd(ICommandDelegate cmd)
        {
            Pause();

            if (cmdCallback != null) cmdCallback(cmd);
        }

        public void AppendCmd(ICommandDelegate cmd)
        {
            // A command runs at once only when the queue is unpaused and empty. Otherwise it goes
            // to the back, so arrival order is kept.
            if (m_cmdProcessPaused)
            {
                m_cmdQueue.Add(cmd);
                return;
            }

            if (m_cmdQueue.Count > 0)
            {
                m_cmdQueue.Add(cmd);
                return;
            }
            handleCmd(cmd);
        }

        /// <summary>
        /// Removes the head before running it, and runs at most one command per call. Since
        /// handleCmd pauses, the next command waits for a Resume and a later Process.
        /// </summary>
        public void Process()
        {
            if (!m_cmdProcessPaused && m_cmdQueue.Count > 0)
            {
                ICommandDelegate _cmd = m_cmdQueue[0];
                m_cmdQueue.RemoveAt(0);
                handleCmd(_cmd);
            }
        }
    }

    public class RoundStateCommand : EventCommand
    {
        [Inject]
        public ITableState tableState { get; set; }

        public override void Execute()
        {
            // Expects an object[] of {float delay, RoundStateEventType}.
            object[] param = evt.data as object[];
            if (param.Length < 2)
            {
                TFDebugLog.Error(new object[] { "RoundStatechange: invalid param len: ", param.Length });
                return;
            }

            float delay = (float)param[0];
            // The floor is 0.1 s, and larger values gain 0.1 s: 0.05 becomes 0.1 and 0.5 becomes
            // 0.6.
            delay = delay < 0.1f ? 0.1f : delay + 0.1f;

            RoundStateEventType cmdType = (RoundStateEventType)(param[1]);

            onStateEvent(delay, cmdType);
        }

        /// <summary>
        /// Each known event arms an unforced resume timer. When it fires, the player state becomes
        /// COMPLETED only if the round is still in the matching phase, and the queue resumes either
        /// way. An unknown type arms no timer.
        /// </summary>
        private void onStateEvent(float delay, RoundStateEventType type)
        {
            switch (type)
            {
            case RoundStateEventType.DEAL_CARD_ANIMATION:
                {
                    tableState.SetStateEventTimer(delay, () =>
                    {
                        if (tableState.RoundState == RoundStateType.DEALING_CARDS)
                        {
                            tableState.PlayerState = PlayerStateType.COMPLETED;
                        }
                        tableState.Resume();
                    });
                }
                break;
            case RoundStateEventType.POST_CARD_ANIMATION:
                {
                    tableState.SetStateEventTimer(delay, () =>
                    {
                        if (tableState.RoundState == RoundStateType.PLAYER_IS_POSTING_CARD)
                        {
                            tableState.PlayerState = PlayerStateType.COMPLETED;
                        }
                        tableState.Resume();
                    });
                }
                break;
            case RoundStateEventType.BALANCING:
                {
                    tableState.SetStateEventTimer(delay, () =>
                    {
                        if (tableState.RoundState == RoundStateType.BALANCING)
                        {
                            // Balancing ends by moving the round to UNREADY before marking the
                            // player done.
                            tableState.SetRoundState(RoundStateType.UNREADY);
                            tableState.PlayerState = PlayerStateType.COMPLETED;
                        }
                        tableState.Resume();
                    });
                }
                break;
            default:
                break;
            }
        }
    }

    public class SittingStateCommand : EventCommand
    {
        [Inject]
        public ITableState tableState { get; set; }

        public override void Execute()
        {
            object[] param = evt.data as object[];
            if (param.Length < 2)
            {
                TFDebugLog.Error(new object[] { "RoundStatechange: invalid param len: ", param.Length });
                return;
            }

            float delay = (float)param[0];
            // The floor is 0.01 s with no added margin: 0 becomes 0.01, and 0.3 stays 0.3.
            delay = delay < 0.01f ? 0.01f : delay;

            SittingStateEventType stateType = (SittingStateEventType)(param[1]);

            // Uses the separate sit timer, so seat changes neither displace nor get displaced by
            // the queue's resume timer. This timer does not resume the queue.
            tableState.SetSitEventTimer(delay, () => 
            {
                onStateEvent(stateType);
            });
        }

        private void onStateEvent(SittingStateEventType type)
        {
            switch (type)
            {
            case SittingStateEventType.SITTING_DOWN_ACTION:
                {
                    tableState.SetSittingState(SittingStateType.Sitting);
                    break;
                }
            // Exchanging seats leaves the player seated, the same as sitting down.
            case SittingStateEventType.EXCHANGE_SEAT_ACTION:
                {
                    tableState.SetSittingState(SittingStateType.Sitting);
                    break;
                }
            case SittingStateEventType.STANDING_UP_ACTION:
                {
                    tableState.SetSittingState(SittingStateType.Standing);
                    break;
                }
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Holds at most one pending DOTween sequence. An unforced request replaces it only with a
    /// longer delay.
    /// </summary>
    class StateTimer
    {
        private Sequence m_Timer = null;

        public StateTimer() { }

        public void Stop()
        {
            stopStateEventTimer();
        }

        /// <summary>
        /// Kills any pending sequence when the object is collected, so its callback cannot fire
        /// afterwards.
        /// </summary>
        ~StateTimer()
        {
            stopStateEventTimer();
        }

        //set a one-shot event timer that run after specified delay seconds.
        public void SetStateEventTimer(float delay, TStateCallback callback, bool bForced)
        {
            if (!bForced && m_Timer != null)
            {
                // Compares total durations, not remaining time. With a 0.4 s timer pending, a 0.3
                // s request is dropped and a 0.5 s request replaces it.
                float tarDelay = (float)m_Timer.Duration(true);
                if (delay <= tarDelay)
                {
                    return;
                }
            }

            stopStateEventTimer();

            m_Timer = DOTween.Sequence();
            m_Timer.AppendInterval(delay);
            m_Timer.OnComplete(() =>
            {
                // The field is cleared before the callback runs, so a callback that arms a new
                // timer is not measured against, or killed with, this finished sequence.
                stopStateEventTimer();

                if (callback != null)
                {
                    callback();
                }
            });

            //start
            m_Timer.Play();
        }

        private void stopStateEventTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Kill();
                m_Timer = null;
            }
        }
    }

    /// <summary>
    /// Owns the table's command queue, round, player and sitting states, and two independent
    /// timers. It also relays service messages to the FSM dispatcher.
    /// </summary>
    public class TableState : ITableState
    {
        /// <summary>
        /// The context dispatcher supplies GAME_UPDATE ticks, and FSMDispatcher receives forwarded
        /// service messages.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher globalDispatcher { get; set; }

        [Inject]
        public IEventDispatcher FSMDispatcher { get; set; }

        [Inject]
        public ITableService m_service { get; set; }     

        //local variables
        private RoundStateType m_roundState;    //select or exchange card included 
        private PlayerStateType m_playerState;

        private SittingStateType m_sittingState = SittingStateType.Standing;

        private bool m_isTrusteed;
        private bool isMyselfPlaying = false;
        private bool isPrepareAutoStandUp = false;

        private bool _isWaitChangeRoom;
        private bool _isAutoDrawPoker;

        //自动切换桌子
        private bool isAutoChangeTable = false;

        private StateTimer m_resumeTimer = new StateTimer();
        private StateTimer m_sitStateTimer = new StateTimer();

        public RoundStateType RoundState { get { return m_roundState; } }
        public PlayerStateType PlayerState { get { return m_playerState; } set { m_playerState = value; } }
        public SittingStateType MyselfSittingState { get { return m_sittingState; } }

        public bool IsTrusteed { get { return m_isTrusteed; } set { m_isTrusteed = value; } }

        public bool IsMyselfPlaying { get { return isMyselfPlaying; } set { isMyselfPlaying = value; } }
        public bool IsPrepareAutoStandUp { get { return isPrepareAutoStandUp; } set { isPrepareAutoStandUp = value; } }

        public bool IsAutoChangeTable { get { return isAutoChangeTable; } set { isAutoChangeTable = value; } }
        public bool IsWaitChangeRoom {get {return _isWaitChangeRoom;} set {_isWaitChangeRoom = value;}}
        public bool IsAutoDrawPoker { get { return _isAutoDrawPoker; } set { _isAutoDrawPoker = value; } }

        //统有的cmd-Queue
        private CommandDelegateMgr msgQ;

        /// <summary>
        /// The callback is wired before Reset. Reset only touches fields, so it is safe to run
        /// before injection.
        /// </summary>
        public TableState()
        {
            msgQ = new CommandDelegateMgr();
            if (msgQ != null) msgQ.setCallback(handleCmd);

            Reset();
        }

        ~TableState() { updateListeners(false); }

        /// <summary>
        /// Removing before adding keeps repeated Init calls from registering the same listeners
        /// twice.
        /// </summary>
        public void Init()
        {
            updateListeners(false);
            updateListeners(true);
        }

        public void Reset()
        {
            m_roundState = RoundStateType.IDLE;
            m_playerState = PlayerStateType.COMPLETED;
            m_sittingState = SittingStateType.Standing;

            m_isTrusteed = false;
            isMyselfPlaying = false;
            isPrepareAutoStandUp = false;
            isAutoChangeTable = false;
            IsWaitChangeRoom = false;
            IsAutoDrawPoker = false;

            // Pending timers are killed before new ones replace them, so no old sequence fires
            // its callback later.
            if (m_resumeTimer != null) m_resumeTimer.Stop();
            if (m_sitStateTimer != null) m_sitStateTimer.Stop();
            m_resumeTimer = new StateTimer();
            m_sitStateTimer = new StateTimer();

            if (msgQ != null) msgQ.Reset();

            // Zeroing the watchdog means a reset table reports no stall.
            resetWatchDog();
        }

        public void Pause() { if (msgQ != null) msgQ.Pause(); }

        public void Resume() { if (msgQ != null) msgQ.Resume(); }

        public void AppendCmd(ICommandDelegate cmd)
        {
            if (msgQ != null)
            {
                // Counting starts at 1 only when idle, so the watchdog measures from the first
                // push since the last handled command.
                if (QwatchDogPushQTick <= 0)
                {
                    QwatchDogPushQTick = 1;
                }
                msgQ.AppendCmd(cmd);
            }
        }

        /// <summary>
        /// Clears the watchdog and arms an unforced 0.05 s resume before running the handler. That
        /// way the queue advances even if the handler sets no timer, and the handler can still set
        /// a longer or forced one.
        /// </summary>
        private void handleCmd(ICommandDelegate cmd)
        {
            QwatchDogPushQTick = 0;

            SetStateEventTimer(0.05f, () => { Resume(); });

            if (cmd == null)
            {
                TFDebugLog.Error(new object[] { " a invalid cmd-delegate !!" });
                return;
            }

            if (cmd.Handler == null)
            {
                TFDebugLog.Error(new object[] { " a invalid handler in cmd-delegate !!" });
                return;
            }

            // A handler of any other ICommandHandler type is skipped without a log, but the resume
            // timer is already armed.
            CommandHandlerV actcmd = cmd.Handler as CommandHandlerV;
            if ((actcmd != null) && (actcmd.Handler != null))
            {
                try
                {
                    actcmd.Handler(cmd.Tag, cmd.ExtensionInfo);
                }
                catch (Exception e)
                {
                    // The exception is logged rather than rethrown, so the resume timer armed
                    // above still moves the queue on.
                    TFDebugLog.Exception(e);
                }
            }
        }

        // > set a one-shot resume event timer that run after specified delay seconds.
        public void SetStateEventTimer(float delay, TStateCallback callback, bool bForced = false)
        {
            if (m_resumeTimer != null)
                m_resumeTimer.SetStateEventTimer(delay, callback, bForced);
        }

        public void SetSitEventTimer(float delay, TStateCallback callback)
        {
            if (m_sitStateTimer != null)
                m_sitStateTimer.SetStateEventTimer(delay, callback, false);
        }

        // > do watch dog chk && ( emergency process table update debug if any )
        private int QwatchDogDebugCounter = 0;
        /// <summary>
        /// Zero means idle. Otherwise it counts GAME_UPDATE ticks since the first unhandled push.
        /// </summary>
        private int QwatchDogPushQTick = 0;
        private void resetWatchDog()
        {
            QwatchDogDebugCounter = 0;
            QwatchDogPushQTick = 0;
        }
        private void checkWatchDog()
        {
            ++QwatchDogDebugCounter;

            if (QwatchDogPushQTick > 0)
            {
                ++QwatchDogPushQTick;
            }

            // After 900 ticks the handler gets 1 and the count returns to idle. It fires once per
            // stall and arms again only on the next push.
            if (QwatchDogPushQTick >= 15 * 60)
            {
                if (m_watchDogHandle != null)
                {
                    m_watchDogHandle(1);
                }
                QwatchDogPushQTick = 0;
            }
        }

        private WatchDogEventCallback m_watchDogHandle = null;
        public void SetWatchDogEventHandler(WatchDogEventCallback callback) { m_watchDogHandle = callback; }

        private void onGameUpdate(IEvent evt)
        {
            checkWatchDog();

            // Event data must be a boxed float. Update drains one command per call and does not
            // use the delta.
            float delta = (float)evt.data;
            Update(delta);
        }

        public void Update(float delta)
        {
            if (msgQ != null) msgQ.Process();
        }

        public void SetRoundState(RoundStateType state)
        {
            m_roundState = state;
        }

        public void SetSittingState(SittingStateType state)
        {
            m_sittingState = state;
        }

        // > dispatch handler
        private void updateListeners(bool value)
        {
            m_service.dispatcher.UpdateListener(value, "Service_Dispatch_Message_Event", onHandleServiceEvent);
            globalDispatcher.UpdateListener(value, "GAME_UPDATE", onGameUpdate);
        }

        /// <summary>
        /// Session open, reopen, close and connect-failed are dispatched as GG_SystemCmd enum
        /// values. Every other command type goes out as GG_GameCmd, so FSM listeners must be keyed
        /// on the matching enum.
        /// </summary>
        private void onHandleServiceEvent(IEvent evt)
        {
            GameMessage msg = evt.data as GameMessage;
            switch (msg.CmdType)
            {
            case (int)GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_OPEN:
            case (int)GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN:
            case (int)GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED:
            case (int)GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE:
                FSMDispatcher.Dispatch((GG_SystemCmd.GG_EnumSystemCmd)msg.CmdType, msg);
                break;
            default:
                FSMDispatcher.Dispatch((GG_GameCmd.GG_EnumGameCmd)msg.CmdType, msg);
                break;
            }
        }
    }
}
