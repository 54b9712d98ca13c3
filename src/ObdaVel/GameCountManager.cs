/*
 * Keeps a pool of task counters and advances them as game events are reported. A task leaves the
 * pool once its count reaches its target, and its callback fires just before removal.
 * StartStatisticsCount registers a task or replaces an existing one keyed by act_id.
 * GameCountReport feeds per-game room results to play and win tasks, while CommonCountReport
 * advances tasks of one given type within an optional activity time window. Both report methods
 * walk the pool from the end so that removal by index does not skip entries, and ClearCountPool
 * empties the shared pool.
 */
namespace ObdaVel
{
    using System.Collections.Generic;
    using ObdaVel.Utils;
    using System;

    /// <summary>
    /// 包括单场次，连续赢一把等行为的统计;
    /// 每日任务统计（2017/1/18）
    /// </summary>
    public class GameCountManager
    {
        //游戏次数统计池;
        private List<StatisticsCountData> m_countPool = new List<StatisticsCountData>();
        static GameCountManager s_instance = null;

        public GameCountManager()
        {

        }

        //初始化静态统计消息;
        public static GameCountManager GetInstance()
        {
            if (null == s_instance)
            {
                s_instance = new GameCountManager();
            }

            return s_instance;
        }

        /// <summary>
        /// 统计请求;
        /// </summary>
        public void StartStatisticsCount(StatisticsCountData data)
        {
            try
            {
                int index = 0;
                // Linear search by act_id. A match is replaced outright, so progress comes from
                // the new object. E.g. act_id 7 sits at count 3; registering a fresh act_id 7 with
                // count 0 restarts it at 0.
                for (index = 0; index < m_countPool.Count; ++index)
                {
                    if (m_countPool[index].act_id == data.act_id)
                    {
                        m_countPool[index] = data;
                        break;
                    }
                }

                // index reaches Count only when the loop finished without a match, so the task is
                // appended.
                if (index >= m_countPool.Count)
                {
                    m_countPool.Add(data);
                }
            }
            catch (System.Exception)
            {
            }
        }

        //按房间行为统计单个任务，完成时返回true;
        private bool _statGameCount(StatisticsCountData iter,
                                    int roomId,
                                    long roomBlind,
                                    int roomLev,
                                    int roomType,
                                    bool isWin,
                                    int num,
                                    long timeT)
        {
            // Returns true only when a play or win task reaches its target; every other
            // statistics_type leaves the task untouched and returns false.
            bool isCaseSatify = false;

            //房间行为统计
            if (iter.statistics_type == StatisticsType.TYPE_OF_PALY_GAME
                || iter.statistics_type == StatisticsType.TYPE_OF_WIN_GAME)
            {
                // The blind and room type checks sit inside this block, so a task with a null or
                // empty room_blind counts games at every blind and room type; a win task still
                // counts only wins.
                if (iter.room_blind != null && iter.room_blind.Count > 0)
                {
                    // The reported blind must be one of the task's listed blinds.
                    bool isBlindzero = iter.room_blind.Contains(roomBlind);
                    if (false == isBlindzero)
                    {
                        return false;
                    }

                    // roomType 0 is rejected for quick-only tasks and roomType 1 for normal-only
                    // tasks. Other roomType values, and tasks that map to RoomTypeBoth, pass. E.g.
                    // room_type 13 maps to RoomTypeQuick, so a report with roomType 0 does not
                    // count.
                    GameStatisticRoomType typeZero = StatisticsCountHelper.GetStatRoomType(iter.room_type);
                    if (0 == roomType && typeZero == GameStatisticRoomType.RoomTypeQuick
                        || 1 == roomType && typeZero == GameStatisticRoomType.RoomTypeNormal)
                    {
                        return false;
                    }
                }

                //连赢
                if (iter.statistics_type == StatisticsType.TYPE_OF_WIN_GAME
                    && false == isWin)
                {
                    return false;
                }

                // num is added as given, so a negative num lowers progress. E.g. current 4, target
                // 5 and num 1 give 5, which fires the callback and marks the task done.
                iter.current_count += num;
                if (iter.current_count >= iter.target_count)
                {
                    if (iter.StatCallback != null)
                    {
                        iter.StatCallback(iter);
                    }

                    isCaseSatify = true;

                }
            }

            return isCaseSatify;
        }

        public void GameCountReport(int roomId,
                                    long roomBlind,
                                    int roomLev,
                                    int roomType,
                                    bool isWin,
                                    int num = 1)
        {
            try
            {
                long time = FormatTime.CurrentDateTimeToTime_T();
                // Reverse loop, so RemoveAt(i) only shifts entries that were already visited.
                for (int i = m_countPool.Count - 1; i >= 0; i--)
                {
                    // Null entries are skipped rather than removed.
                    StatisticsCountData iter = m_countPool[i];
                    if (iter == null)
                        continue;


                    bool isCaseSatify = _statGameCount(iter, roomId, roomBlind, roomLev, roomType, isWin, num, time);

                    if (isCaseSatify)
                    {
                        // A finished task leaves the pool, so later reports no longer count it and
                        // its callback fires once per registration.
                        m_countPool.RemoveAt(i);
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception, including one thrown by a callback, ends the walk; tasks not yet
                // visited get no count for this report.
                Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]: ", "GameCountReport", " exception: ", e.Message });
            }

        }

        //排除某房间行为统计，才适用的场次数统计;
        public void CommonCountReport(StatisticsType type = StatisticsType.TYPE_OF_DEFAULT, int num = 1)
        {
            // The default type is treated as a no-op even if tasks of that type exist.
            if (type == StatisticsType.TYPE_OF_DEFAULT)
                return;

            try
            {
                long time = FormatTime.CurrentDateTimeToTime_T();
                for (int i = m_countPool.Count - 1; i >= 0; i--)
                {
                    StatisticsCountData iter = m_countPool[i];
                    if (iter == null)
                        continue;

                    // Skips tasks of another type. A window applies when either time is non-zero;
                    // both must then be non-zero, and the current time must lie within start to
                    // end inclusive. E.g. start 100 with end 0 never counts; start 0 with end 0
                    // always counts.
                    if (iter.statistics_type != type ||
                        ((iter.act_startTime != 0 || iter.act_endTime != 0)
                        && (iter.act_startTime == 0 || iter.act_endTime == 0 || time < iter.act_startTime || time > iter.act_endTime)))
                        continue;

                    iter.current_count += num;
                    if (iter.current_count >= iter.target_count)
                    {
                        if (iter.StatCallback != null)
                        {
                            iter.StatCallback(iter);
                        }

                        // Same removal rule as in GameCountReport; the reverse loop keeps indices
                        // valid.
                        m_countPool.RemoveAt(i);
                    }
                }

            }
            catch (System.Exception e)
            {
                Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]: ", "CommonCountReport", "exception: ", e.Message });
            }
        }

        //清空统计池;
        public void ClearCountPool()
        {
            if (null != m_countPool)
            {
                // Drops every registered task without firing its callback.
                m_countPool.Clear();
            }

        }
    }
}
