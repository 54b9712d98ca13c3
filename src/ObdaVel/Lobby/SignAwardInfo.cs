/*
 * Decodes the sign-award JSON object. "week" goes to todatFlag and "isaward" to isAward. The
 * "series" integers go to SignAwardInfoOneAwake. Each entry of config.week becomes a list in
 * awardConfigOneWeekList. The lists under config.series keys "3", "5" and "7" are appended, in
 * that order, to specialAwardConfigOneWeekList. Decode returns true only when it reaches the end;
 * any exception is logged and gives false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObdaVel.Json;
using LitJson;
using Gaple;

namespace Obdavel.Lobby
{
    public class SignAwardInfo : JsonInterface
    {
        /// <summary>
        /// -1 after Clear; otherwise read from "week", with 0 passed as the helper's default.
        /// </summary>
        public int todatFlag;
        public int isAward;

        //这是签到第一行的数据
        public List<int> SignAwardInfoOneAwake = new List<int>();

        //这是签到具体信息
        public List<List<object>> awardConfigOneWeekList = new List<List<object>>();
        //这是签到特殊信息
        public List<List<JsonData>> specialAwardConfigOneWeekList = new List<List<JsonData>>();

        public SignAwardInfo()
        {
            Clear();
        }

        /// <summary>
        /// Puts both ints back to -1 and empties all three lists. Decode does not call this, so
        /// decoding twice into one instance appends to the lists.
        /// </summary>
        public override void Clear()
        {
            todatFlag = -1;
            isAward = -1;
            
            SignAwardInfoOneAwake.Clear();
            awardConfigOneWeekList.Clear();
            specialAwardConfigOneWeekList.Clear();
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                // A null or non-object input returns false without touching any field.
                if(null == data || !data.IsObject)
                {
                    return false;
                }

                string key = "week";
                todatFlag = JsonHelper.GetIntFromObj(data, key, 0);
                key = "isaward";
                isAward = JsonHelper.GetIntFromObj(data, key, 0);
                key = "series";
                foreach (JsonData item in JsonHelper.GetListFromObj(data, key, null))
                {
                    SignAwardInfoOneAwake.Add(JsonHelper.GetInt(item, 0));
                }


                key = "config";
                JsonData configInfo = JsonHelper.GetJsonObjectFromObj(data, key, null);
                
                // If the helper returns its null default for a missing "config", reading Keys
                // throws and the catch below returns false.
                if (configInfo.Keys.Contains("week"))
                {
                    foreach (JsonData item in JsonHelper.GetListFromObj(configInfo, "week", null))
                    {
                        // The cast requires GetList to return a List<object>; each element becomes
                        // one inner list in order.
                        awardConfigOneWeekList.Add((List<object>)JsonHelper.GetList(item, null));
                    }
                }
                
                if (configInfo.Keys.Contains("series"))
                {
                    JsonData seriesObj = JsonHelper.GetJsonObjectFromObj(configInfo, "series", null);
                    // Positions in specialAwardConfigOneWeekList follow only the keys present.
                    // With "3", "5" and "7" all present they land at indexes 0, 1 and 2. If "5" is
                    // absent, "7" moves to index 1.
                    key = "3";
                    if (seriesObj.Keys.Contains(key))
                    {
                        specialAwardConfigOneWeekList.Add(JsonHelper.GetListFromObj(seriesObj, key, null));
                    }
                    key = "5";
                    if (seriesObj.Keys.Contains(key))
                    {
                        specialAwardConfigOneWeekList.Add(JsonHelper.GetListFromObj(seriesObj, key, null));
                    }
                    key = "7";
                    if (seriesObj.Keys.Contains(key))
                    {
                        specialAwardConfigOneWeekList.Add(JsonHelper.GetListFromObj(seriesObj, key, null));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error( "[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", errorMsg);
            }
            // Reached only after an exception. Fields assigned before the failure keep their
            // values.
            return false;
        }
    }
}
