/*
 * Holds a user's last online status, game host and room id. Decode fills them from a JSON object,
 * and Clear resets them to defaults, which the constructor does too.
 */
using System;
using LitJson;
using Gaple;
using ObdaVel.Json;
using ObdaVel.Public;
using ObdaVel.Utils;

namespace ObdaVel.OnlineState
{
    public class OnlineStateInfo : JsonInterface
    {
        public UserActivityStatus LastOnlineState;
        
        public string GameHost;
        public int RoomId;
        
        public OnlineStateInfo()
        {
            Clear();
        }
        
        public override void Clear()
        {
            LastOnlineState = UserActivityStatus.UserOffline;
            GameHost = string.Empty;
            RoomId = 0;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                // A null or non-object input returns false and leaves the fields as they were.
                if (null == data || !data.IsObject)
                {
                    return false;
                }
                
                // Missing keys fall back to the given defaults, and the integer is cast to
                // UserActivityStatus without a range check. Example: an object holding only
                // playing_room_id 7 gives status from 0, an empty host and RoomId 7.
                LastOnlineState = (UserActivityStatus)JsonHelper.GetIntFromObj(data, "online_status", 0);
                GameHost = JsonHelper.GetStringFromObj(data, "game_host", string.Empty);
                RoomId = JsonHelper.GetIntFromObj(data, "playing_room_id", 0);
                
                return true;
            }
            catch (Exception e)
            {
                // If a read throws, fields already set keep their new values and false is
                // returned.
                string exceptionMsg = null != e.Message ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType().ToString(), "]  :"
                                , "Decode From JsonData Err. Exception: ", exceptionMsg
                                , " exType: ", e.GetType().ToString());
                TFDebugLog.Error("[ExceptionStack]  : ", e.StackTrace);
            }
            
            return false;
        }
    }
}
