/*
 * Holds one countable task: its id and type, an optional activity window, room filters, progress
 * and target, and a callback fired when progress reaches the target. The only declared constructor
 * is private, so code outside the class cannot create one with new.
 */
namespace ObdaVel
{
    using System;
    using System.Collections.Generic;

    public class StatisticsCountData
    {
        //统计标号;
        public int act_id;
        public string act_name;

        public StatisticsType statistics_type; 			//统计类型;

        /// <summary>
        /// Both zero means no window. Otherwise CommonCountReport compares both ends, inclusive,
        /// with the current time.
        /// </summary>
        public UInt32 act_startTime; 					//活动开始时间;
        public UInt32 act_endTime; 						//活动结束;

        public int room_id; 							//属于哪个房间;
        /// <summary>
        /// Null or empty means play and win tasks count games at any blind and room type.
        /// </summary>
        public List<long> room_blind; 							//属于哪个房间等级;
        public int room_level; 							//属于哪个房间级别;
        public int room_type; 							//属于哪个房间类型:3进房;
        public int current_count; 						//当前进度;
        public int target_count; 						//目标完成度;

        public delegate void StatisticCallback(StatisticsCountData data);
        /// <summary>
        /// Invoked once when current_count first reaches target_count, just before the task leaves
        /// the pool.
        /// </summary>
        public StatisticCallback StatCallback;   			//回调;

        private StatisticsCountData()
        {
            this.act_id = 0;
            this.statistics_type = StatisticsType.TYPE_OF_DEFAULT;
            this.act_startTime = 0;
            this.act_endTime = 0;
            this.room_id = 0;
            this.room_blind = null;
            this.room_level = 0;
            this.room_type = 0;
            this.current_count = 0;
            this.target_count = 0;
            this.StatCallback = null;
        }
    }
}
