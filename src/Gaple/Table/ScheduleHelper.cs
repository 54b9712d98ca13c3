/*
 * Runs named callbacks by counting frames rather than measuring elapsed time. Seconds are
 * converted to frames at a fixed 60 per second. StartSchedule and StartRepeat append or update
 * ScheduleInfo entries in one list. Update ticks every entry each frame, fires callbacks when the
 * delay or interval is reached, and removes an entry through UnSchedule once its remaining count
 * hits zero. Because entries are structs, each tick copies an entry, edits the copy and writes it
 * back before the callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Gaple;
using ObdaVel.Public;
using System;

namespace Gaple.Table
{
    /// <summary>
    /// Value type. Updates to an entry only stick when the modified copy is stored back into the
    /// list.
    /// </summary>
    public struct ScheduleInfo
    {
        public VoidDelegate callback;
        /// <summary>
        /// Frames ticked since the entry was added. This is compared against delays converted to
        /// frames.
        /// </summary>
        public int i;
        /// <summary>
        /// Remaining fires. A negative start such as -1 decrements away from zero and never reaches
        /// it, so the entry repeats indefinitely.
        /// </summary>
        public int nNumbers;
        public float fTimes;
        public float fDeltaTimes;
        public string cName;
        public bool isTrigger;

        public ScheduleInfo(VoidDelegate c, float times, float dTimes, string name, int number = 1)
        {
            this.callback = c;
            this.fTimes = times;
            this.fDeltaTimes = dTimes;
            this.cName = name;
            this.i = 0;
            this.nNumbers = number;
            this.isTrigger = false;
        }
    }

    /// <summary>
    //计划任务 
    /// </summary>
    public class Scheudle : MonoBehaviour
    {
        List<ScheduleInfo> m_schedules = new List<ScheduleInfo>();

        private void Update()
        {
            if (m_schedules.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < m_schedules.Count; i++)
            {
                ScheduleInfo tempInfo = m_schedules[i];
                tempInfo.i++;
                bool isFire = false;

                // 延迟时间达到了
                if (!tempInfo.isTrigger && tempInfo.i >= tempInfo.fTimes * 60.0f)
                {
                    tempInfo.isTrigger = true;
                    isFire = true;
                    tempInfo.nNumbers--;
                }
                else if (tempInfo.isTrigger && tempInfo.nNumbers != 0)
                {
                    // 测试间隔，1 两处（延迟时间和间隔处，2 一处(只有延迟时间或只有间隔执行)， 3 一处和两处通过剩余数解决
                    int temp = (int)(tempInfo.i - tempInfo.fTimes * 60.0f);
                    if (temp % (int)(tempInfo.fDeltaTimes * 60.0f) == 0)
                    {
                        isFire = true;
                        tempInfo.nNumbers--;
                    }
                }
                // Written back before the callback so that UnSchedule, which matches by struct
                // value, can find this exact entry if the callback removes it.
                m_schedules[i] = tempInfo;
                if (isFire)
                {
                    tempInfo.callback();
                    // The callback may have added or removed entries. A missing entry means the
                    // next one has shifted into slot i, so i is stepped back to visit it.
                    int index = m_schedules.IndexOf(tempInfo);
                    if (index < 0)
                    {
                        i--;
                        continue;
                    }
                    i = index;
                }

                // The i > 1 check stops removal on the very first tick. The break means entries
                // after this one skip their tick this frame.
                if (tempInfo.nNumbers == 0 && tempInfo.i > 1)
                {
                    UnSchedule(tempInfo.cName);
                    break;
                }
            }
        }

        /// <summary>
        /// An existing name keeps its frame counter and trigger state and only swaps callback and
        /// delay. A new name becomes a one-shot with interval 0. Its count drops to 0 on firing, so
        /// the interval branch that divides by the interval is never reached.
        /// </summary>
        public void StartSchedule(VoidDelegate c, float fTimes, string name)
        {
            bool isHaveAdd = false;
            for (int i = 0; i < m_schedules.Count; i++)
            {
                ScheduleInfo info = m_schedules[i];
                if (info.cName == name)
                {
                    isHaveAdd = true;
                    info.callback = c;
                    info.fTimes = fTimes;
                    m_schedules[i] = info;
                    break;
                }
            }
            if (!isHaveAdd)
            {
                StartRepeat(c, 0, 1, fTimes, name);
            }
        }

        /// <summary>
        /// Appends without checking for a duplicate name. UnSchedule later removes only the first
        /// match.
        /// </summary>
        public void StartRepeat(VoidDelegate c, float fDalteTimes, int nTimes, float fDelayTimes, string name)
        {
            ScheduleInfo info = new ScheduleInfo(c, fDelayTimes, fDalteTimes, name, nTimes);
            m_schedules.Add(info);
        }

        public void UnSchedule(string name)
        {
            if (m_schedules.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < m_schedules.Count;i++)
            {
                ScheduleInfo info = m_schedules[i];
                if(info.cName == name)
                {
                    // Remove compares the whole struct by value, which finds the first matching
                    // entry.
                    m_schedules.Remove(info);
                    break;
                }
            }
            if(m_schedules.Count <= 0)
            {
            }
        }

        public void Delete()
        {
            // Destroys only this component; the GameObject stays.
            Destroy(this);
        }
    }
}
