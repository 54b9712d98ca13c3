/*
 * Holds the user's entered offline activity details (name, phone, city and Facebook account),
 * decoded from the "info" object nested inside a JSON response. Decode returns false for null or
 * non-object data, and also when reading throws, after logging it.
 */
using System;
using LitJson;
using ObdaVel.Json;

namespace ObdaVel.Lobby
{
    //线下活动信息
    public class OfflineActivityInfoData : JsonInterface
    {
        public string UserName;                 //用户姓名

        public string PhoneNO;                  //电话号码
        public string Address;                  //地址
        public string FacebookAccount;          //Facebook账号
        
        public OfflineActivityInfoData()
        {
            Clear();
        }

        public override void Clear()
        {
            UserName = String.Empty;
            PhoneNO = String.Empty;

            Address = String.Empty;
            FacebookAccount = String.Empty;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                if (data == null || !data.IsObject)
                {
                    return false;
                }

                //info
                string key = "info";
                // All four fields are read from this nested object, not from the root.
                JsonData jsonInfoData = JsonHelper.GetJsonObjectFromObj(data, key, null);

                //获取姓名
                key = "name";
                UserName = JsonHelper.GetStringFromObj(jsonInfoData, key, String.Empty);

                //电话号
                key = "tel";
                PhoneNO = JsonHelper.GetStringFromObj(jsonInfoData, key, String.Empty);

                //获取地址
                key = "city";
                Address = JsonHelper.GetStringFromObj(jsonInfoData, key, String.Empty);

                //获取FB账号
                key = "fb";
                FacebookAccount = JsonHelper.GetStringFromObj(jsonInfoData, key, String.Empty);


                // Returns true even when fields fall back to empty strings.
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
