/*
 * Runs a repeating countdown as a self-restarting coroutine. Execute stops any running chain,
 * resets the counters and starts EnumeratorAction, which reports the remaining count, waits
 * intervalTime, then starts itself again. When the count reaches totalTime, it calls the clear
 * callback with TimerName and then the end callback. Stop halts the chain by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ObdaVel.Public
{
    public class CountdownTimer : MonoBehaviour
    {
        [SerializeField]
        private string timerName;

        public string TimerName
        {
            get
            {
                return timerName;
            }
            set
            {
                this.timerName = value;
            }
        }

        /// <summary>
        /// Execute 执行计时
        /// </summary>
        /// <param name="m_totalNum">计时总数 -1表示无穷</param>
        /// <param name="interval">时间间隔</param>
        /// <param name="m_intervalCallback">每次间隔的回调，参数为剩余次数</param>
        /// <param name="m_endCallback">结束回掉</param>
        /// <param name="clearCallback">结束时移除计时器的回掉</param>
        /// <returns>void</returns>
        public void Execute(int m_totalNum, float interval,
            IntervalCallbackDelegate m_intervalCallback, EndCallbackDelegate m_endCallback, ClearCallbackDelegate clearCallback)
        {
            // Stopping by name first keeps a repeated Execute from running two chains at once.
            Stop();


            currentIndex = 0;
            totalTime = m_totalNum;
            intervalTime = interval;
            intervalCallback = m_intervalCallback;
            endCallback = m_endCallback;
            _clearCallback = clearCallback;
            StartCoroutine("EnumeratorAction");
        }

        public void Stop()
        {
            StopCoroutine("EnumeratorAction");
        }

        public delegate void IntervalCallbackDelegate(int i);
        public delegate void EndCallbackDelegate();
        public delegate void ClearCallbackDelegate(string key);
        private int totalTime;
        private float intervalTime;

        private IntervalCallbackDelegate intervalCallback;

        private EndCallbackDelegate endCallback;

        private int currentIndex;

        ClearCallbackDelegate _clearCallback;
        IEnumerator EnumeratorAction()
        {
            if (intervalCallback != null)
            {
                // With totalTime 3 the callback receives 3, 2, 1, 0 and ends after the 0 call;
                // with -1 it receives -1, -2, and so on without end.
                intervalCallback(totalTime - currentIndex);
            }
            // With totalTime 0 the end path runs right after the first callback, with no wait.
            if (totalTime > -1 && currentIndex >= totalTime)
            {
                //计时器结束时自动移除
                if (_clearCallback != null)
                {
                    _clearCallback(TimerName);
                }
                //计时器结束回掉
                if (endCallback != null)
                {
                    endCallback();
                }
    		    yield break;
            }
            currentIndex++;
            yield return Yielders.GetWaitForSeconds(intervalTime);
            // A fresh coroutine is started under the same name each tick, so Stop by name reaches
            // whichever one is current.
            StartCoroutine("EnumeratorAction");
        }
    }
}
