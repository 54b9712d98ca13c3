/*
 * Holds one offline activity decoded from a JSON object: image URL, time, description, check info
 * and whether the user took part. Decode returns false for null or non-object data, and also when
 * reading throws, after logging the exception.
 */
using System;
using LitJson;
using ObdaVel.Json;

namespace ObdaVel.Lobby
{
    //线下活动信息
    public class OfflineActivityData : JsonInterface
    {
        public string ActivityImgUrl;           //活动图标URL

        public string ActivityTime;             //活动时间
        public string Detail;                   //活动详情
        public string CheckInfo;                //查看信息

        public bool IsParticipated;             //是否参与
        
        public OfflineActivityData()
        {
            Clear();
        }

        public override void Clear()
        {
            // Only the image URL is reset; the other fields keep their values.
            ActivityImgUrl = String.Empty;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                if (data == null || !data.IsObject)
                {
                    return false;
                }

                //获取活动图标
                string key = "image";
                ActivityImgUrl = JsonHelper.GetStringFromObj(data, key, String.Empty);

                //获取活动时间
                key = "time";
                ActivityTime = JsonHelper.GetStringFromObj(data, key, String.Empty);

                //获取活动详情
                key = "desc";
                Detail = JsonHelper.GetStringFromObj(data, key, String.Empty);

                //查看信息提示
                key = "checkInfo";
                CheckInfo = JsonHelper.GetStringFromObj(data, key, String.Empty);


                //是否参与
                key = "btn";
                // Participation is true only when "btn" is exactly 1. A value of 0, or a missing
                // key (read as -1), gives false.
                IsParticipated = JsonHelper.GetIntFromObj(data, key, -1) == 1 ? true : false;

                return true;
            }
            catch (Exception ex)
            {
                Gaple.TFDebugLog.Exception(ex);
            }

            return false;
        }
        
    }


}
