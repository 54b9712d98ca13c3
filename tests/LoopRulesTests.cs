using System;
using System.Collections.Generic;
using Gaple.Table;
using ObdaVel.Public;
using UnityEngine;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// Rules that rest on the frame loop (1/30 s a frame): the countdowns of TimerManager/CountdownTimer (coroutines and
    /// WaitForSeconds) and the table's message queue, whose DOTween timers resume it on OnComplete.
    /// </summary>
    public class LoopRulesTests
    {
        // A TimerManager on its own object, as the player's root carries one; removed afterwards so the game's own
        // TimerManager becomes the Instance when the game boots.
        static void WithTimers(Action<TimerManager> body)
        {
            GameObject go = new GameObject("TestTimers");
            TimerManager timers = go.AddComponent<TimerManager>();
            Frames.Run(1);
            try
            {
                body(timers);
            }
            finally
            {
                UnityEngine.Object.Destroy(go);
                Frames.Run(1);
                TimerManager.Instance = null;
            }
        }

        // LoginAwardView/ChestBtnView: Register(key, seconds, 1, interval, end) shows the seconds left each interval and
        // ends at 0; the finished timer unregisters itself so the key can be registered again.
        [Fact]
        public void TimerReportsEachIntervalThenEndsOnceAndUnregisters()
        {
            WithTimers(timers =>
            {
                List<int> left = new List<int>();
                List<int> frames = new List<int>();
                int ends = 0;
                int start = Time.frameCount;
                timers.Register("LoopRules", 3, 0.5f, i => { left.Add(i); frames.Add(Time.frameCount - start); }, () => ends++);

                Assert.True(Frames.Until(() => ends > 0, 5));
                Frames.Run(30);
                Assert.Equal(new[] { 3, 2, 1, 0 }, left.ToArray());
                Assert.Equal(0, frames[0]);
                for (int k = 1; k < frames.Count; k++)
                {
                    Assert.InRange(frames[k] - frames[k - 1], 15, 16); // 0.5 s apart
                }
                Assert.Equal(1, ends);
                Assert.False(timers._isAlreadyRegister("LoopRules"));
                Assert.Null(timers.GetComponent<CountdownTimer>());
            });
        }

        // PayGiftView re-registers its countdown key with a new time; UsePropTimerContorller runs an endless (-1) timer
        // and UnRegisters it when the table closes.
        [Fact]
        public void ReRegisteringAKeyRestartsItsTimerAndUnRegisterStopsIt()
        {
            WithTimers(timers =>
            {
                List<int> left = new List<int>();
                List<int> frames = new List<int>();
                int ends = 0;
                CountdownTimer.IntervalCallbackDelegate report = i => { left.Add(i); frames.Add(Time.frameCount); };
                timers.Register("LoopRules", 5, 0.5f, report, () => ends++);
                Frames.Run(20);
                timers.Register("LoopRules", 1, 0.5f, report, () => ends++);
                Assert.True(Frames.Until(() => ends > 0, 5));
                Frames.Run(60);
                Assert.Equal(new[] { 5, 4, 1, 0 }, left.ToArray());
                Assert.InRange(frames[3] - frames[2], 15, 16); // a full interval after the restart: the old chain is gone
                Assert.Equal(1, ends);

                left.Clear();
                timers.Register("LoopRules", -1, 0.5f, i => left.Add(i), () => ends++);
                Frames.Run(20);
                timers.UnRegister("LoopRules");
                Frames.Run(60);
                Assert.Equal(new[] { -1, -2 }, left.ToArray());
                Assert.Equal(1, ends);
                Assert.False(timers._isAlreadyRegister("LoopRules"));
            });
        }

        // ServiceMsgHandler queues each server message with AppendCmd; TableContext's GAME_UPDATE calls Update each frame.
        // A handler that starts an animation holds the queue for its length (ActionStateCommand: delay + 0.1, not forced),
        // so the next message waits for that timer's OnComplete, not for the 0.05 s fallback; messages stay in order.
        [Fact]
        public void TableQueueHandsMessagesOverInOrderEachAfterTheAnimationBeforeIt()
        {
            TableState state = new TableState();
            GC.SuppressFinalize(state); // its finalizer unhooks the injected services, which this test does not inject
            List<string> log = new List<string>();
            List<int> frames = new List<int>();
            CmdHandlerV handler = (tag, ext) =>
            {
                log.Add(tag);
                frames.Add(Time.frameCount);
                if (ext is float animation)
                {
                    state.SetStateEventTimer(animation + 0.1f, () => state.Resume(), false);
                }
            };
            state.AppendCmd(CtrlCommand.Create(CommandHandlerV.Create(handler), "deal", 0.9f));
            state.AppendCmd(CtrlCommand.Create(CommandHandlerV.Create(handler), "draw", 0.2f));
            state.AppendCmd(CtrlCommand.Create(CommandHandlerV.Create(handler), "chat"));

            Assert.True(Frames.Until(() => { state.Update(Time.deltaTime); return log.Count == 3; }, 5));
            Assert.Equal(new[] { "deal", "draw", "chat" }, log.ToArray());
            Assert.InRange(frames[1] - frames[0], 30, 31); // deal's 1.0 s
            Assert.InRange(frames[2] - frames[1], 9, 10); // draw's 0.3 s
            state.Reset();
        }
    }
}
