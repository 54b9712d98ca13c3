/*
 * Holds one player's registration reward state and fills it from a JSON object. Every field starts
 * at -1 or as an empty list through Clear, which the constructor calls after creating the lists.
 * Decode overwrites the two ints but appends to the lists without clearing them, so decoding twice
 * into the same instance accumulates entries.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;
using Gaple;

namespace Obdavel.Lobby
{
    public class RegistAwardInfo : JsonInterface
    {
        /// <summary>
        /// 是否已经领取
        ///  -1 unKnown
        /// </summary>
        public int is_award;

        /// <summary>
        /// 第几天领取
        /// </summary>
        public int award_day;

        /// <summary>
        /// 奖品
        /// </summary>
        public List<int> award_count;

        /// <summary>
        /// 领取的东西
        /// </summary>
        public List<ulong> award_array;


        public RegistAwardInfo()
        {
            // The lists are created before Clear runs, because Clear empties them and needs them
            // to exist.
            award_count = new List<int>();
            award_array = new List<ulong>();
            Clear();
        }

        public override void Clear()
        {
            is_award = -1;
            award_day = -1;
            award_count.Clear();
            award_array.Clear();
        }

        /// <summary>
        /// Returns false for null or non-object input, and also for any exception while reading,
        /// which is logged. Fields read before an exception keep their new values.
        /// </summary>
        public override bool Decode(JsonData data)
        {
            try
            {
                if (data == null || !data.IsObject)
                {
                    return false;
                }

                string key = "is_award";
                this.is_award = JsonHelper.GetIntFromObj(data, key);
                key = "award_day";
                this.award_day = JsonHelper.GetIntFromObj(data, key);

                // Counts are read from the key award_cont. If that key is missing, award_count is
                // left as it was.
                key = "award_cont";
                List<JsonData> listData = JsonHelper.GetListFromObj(data, key);
                if (listData != null)
                {
                    for (int i = 0; i < listData.Count; i++)
                    {
                        if (null != this.award_count)
                        {
                            this.award_count.Add(JsonHelper.GetInt(listData[i]));
                        }
                    }
                }

                key = "award_array";
                List<JsonData> itemIdListData = JsonHelper.GetListFromObj(data, key);
                if (itemIdListData != null)
                {
                    for (int i = 0; i < itemIdListData.Count; i++)
                    {
                        // Only entries that carry a "1000" key add an amount. award_array can
                        // therefore be shorter than the JSON list, and its indices need not line
                        // up with award_count.
                        if (itemIdListData[i].Keys.Contains("1000"))
                        {
                            if (null != this.award_array)
                            {
                                this.award_array.Add(JsonHelper.GetUint64FromObj(itemIdListData[i], "1000"));
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                string msgEx = (ex.Message != null) ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msgEx);
            }

            return false;
        }
    }
}
