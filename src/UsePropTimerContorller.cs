/*
 * Rate-limits prop use locally, counting time in ticks of a repeating TimerManager callback. Each
 * window is split into slots, each slot allows one use, and the window resets after m_flashTime
 * ticks pass without a use.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using static ObdaVel.Public.CountdownTimer;
using UnityEngine;

public class UsePropTimerContorller : IUsePropTimerContorller
{
    /// <summary>
    /// Slot i allows one use while the ticks since the window start are below the i-th value;
    /// m_canDo marks the slots already used.
    /// </summary>
    private int[] m_timePoint = new int[6] { 5, 10, 20, 30, 40, 60 };
    private int m_flashTime = 20;
    private int[] m_canDo = new int[6];
    private int m_curTime = 0;
    private int m_clickTime = -1;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher
    {
        get;
        set;
    }

    public UsePropTimerContorller()
    {
        init();
    }

    ~UsePropTimerContorller()
    {
        TimerManager.Instance.UnRegister("TableUsePropTimer");
    }

    void init()
    {
        TimerManager.Instance.Register("TableUsePropTimer", -1, 1, new IntervalCallbackDelegate(_countDownIntervalCallback));

    }

    void _countDownIntervalCallback(int _time)
    {
        m_curTime++;
        // Resets once m_flashTime ticks pass after the last use; while idle, m_clickTime is -1, so
        // m_curTime just cycles.
        if (m_curTime - m_clickTime >= m_flashTime)
        {
            m_curTime = 0;
            m_clickTime = -1;
            for (int i = 0; i < m_canDo.Length; i++)
            {
                m_canDo[i] = 0;
            }
        }
    }

    /// <summary>
    /// 本地使用道具限制
    /// </summary>
    public bool CanUseProp()
    {
        // Example: uses at ticks 0, 3 and 7 return true, false and true, because 0 and 3 both fall
        // in slot 0 (below 5) and 7 falls in slot 1 (below 10); from tick 60 on, every use is
        // refused until a reset.
        if (m_clickTime == -1)
        {
            m_curTime = 0;
        }
        m_clickTime = m_curTime;
        for (int i = 0; i < m_timePoint.Length; i++)
        {
            if (m_clickTime < m_timePoint[i])
            {
                if (m_canDo[i] == 0)
                {
                    m_canDo[i] = 1;
                    return true;
                }
                else
                    return false;
            }
        }
        return false;

    }
}
