/*
 * Holds one friend's profile and game state as decoded from a server JSON object. The constructor
 * calls Clear to give every field a default, and Decode overwrites the fields from the object's
 * keys, using the same defaults when a key is missing. Decode reports its result as a bool rather
 * than throwing: any exception inside it is caught, logged and turned into false.
 */
using System;
using UnityEngine;
using Gaple;
using ObdaVel.Json;
using LitJson;
using ObdaVel.Public;
using ObdaVel.GameCfg;

namespace ObdaVel.FriendsSystem
{
    /// <summary>
    /// 朋友合并信息
    /// </summary>
    public class FriendsBaseInfo : JsonInterface
    {
        public string game_host;
        public string head_url;
        public uint is_fb_friend;
        public int online_status;
		public int playing_room_id;
        public ulong small_blind;
        public ulong user_chips;
        public ulong user_coins;
        public ulong user_exp;
        public ulong user_exp_upgrade;
        public ulong user_id;
        public int user_image_id;
        public int user_level;
        public ulong user_max_chips;
        public ulong user_max_winpot;
        public string user_name;
        public UserSex user_sex;
        public uint user_total_lose_rounds;
        public uint user_total_win_rounds;
        public int user_vip_level;

        public FriendsBaseInfo()
        {
            // A fresh instance starts from the Clear defaults, so fields that Decode skips, such
            // as small_blind and game_host, read as 0 and empty.
            Clear();
        }

        public override void Clear()
        {
            user_id = 0;
            user_name = string.Empty;
            user_image_id = 0;
            head_url = string.Empty;
            // Male is also the fallback Decode uses when the user_sex key is missing.
            user_sex = UserSex.Male;
            user_chips = 0;
            user_coins = 0;
            user_level = 0;
            user_vip_level = 0;
            user_exp = 0;
            user_exp_upgrade = 0;
            online_status = 0;
			playing_room_id = 0;
            is_fb_friend = 0;
            small_blind = 0;
			game_host = string.Empty;
            user_total_win_rounds = 0;
            user_total_lose_rounds = 0;
            user_max_winpot = 0;
            user_max_chips = 0;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                // A null value, or a JSON array or scalar, returns false before any field is
                // touched.
                if (null == data || !data.IsObject)
                {
                    return false;
                }

                string key = "user_id";
                string strUserId = JsonHelper.GetStringFromObj(data, key, string.Empty);
                // user_id is read as a string and then parsed. A missing key yields an empty
                // string, Convert.ToUInt64 throws a FormatException, and Decode returns false
                // through the catch block.
                user_id = Convert.ToUInt64(strUserId);

                key = "user_name";
                user_name = JsonHelper.GetStringFromObj(data, key, string.Empty);

                key = "user_image_id";
                user_image_id = JsonHelper.GetIntFromObj(data, key, 0);

                key = "head_url";
                head_url = JsonHelper.GetStringFromObj(data, key, string.Empty);

                key = "user_sex";
                // The integer is cast into UserSex as it is; the C# cast does not check it against
                // the defined members.
                user_sex = (UserSex)JsonHelper.GetIntFromObj(data, key, (int)UserSex.Male);

                key = "user_chips";
                user_chips = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "user_coins";
                user_coins = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "user_level";
                user_level = JsonHelper.GetIntFromObj(data, key, 0);

                key = "user_vip_level";
                user_vip_level = JsonHelper.GetIntFromObj(data, key, 0);

                key = "user_exp";
                user_exp = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "user_exp_upgrade";
                user_exp_upgrade = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "online_status";
                online_status = JsonHelper.GetIntFromObj(data, key, 0);

				key = "playing_room_id";
                playing_room_id = JsonHelper.GetIntFromObj(data, key, 0);

                key = "is_fb_friend";
                is_fb_friend = JsonHelper.GetUintFromObj(data, key, 0);

                // small_blind and game_host are read only when online_status equals musterPlay or
                // sngPlay; otherwise they keep whatever they held before this call.
                if(online_status == (int)StateType.musterPlay||online_status == (int)StateType.sngPlay)
                {
                    key = "small_blind";
                    small_blind = JsonHelper.GetUint64FromObj(data, key, 0);

                    key = "game_host";
                    game_host = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "user_total_win_rounds";
                // The round counts arrive as strings and reuse the strUserId variable. An absent
                // or empty value becomes 0, so "" gives 0 and "15" gives 15.
                strUserId = JsonHelper.GetStringFromObj(data, key, string.Empty);
                if (string.IsNullOrEmpty(strUserId))
                {
                    user_total_win_rounds = 0;
                }else
                {
                    user_total_win_rounds = Convert.ToUInt32(strUserId);
                }
                key = "user_total_lose_rounds";
                strUserId = JsonHelper.GetStringFromObj(data, key, string.Empty);
                if (string.IsNullOrEmpty(strUserId))
                {
                    user_total_lose_rounds = 0;
                }
                else
                {
                    user_total_lose_rounds = Convert.ToUInt32(strUserId);
                }
                key = "user_max_winpot";
                user_max_winpot = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "user_max_chips";
                user_max_chips = JsonHelper.GetUint64FromObj(data, key, 0);

                return true;
            }
            catch (Exception e)
            {
                // Fields assigned before the exception keep their new values, so a false result
                // can leave the object partly updated. A null exception message is logged as a
                // fixed placeholder text.
                string strExp = (null != e.Message ? e.Message : "empty exception msg");
                TFDebugLog.Error(new object[] { "[", this.GetType(), "]", ":", "Decode From JsonData Err. Exception: ", strExp });
            }
            return false;
        }
    }
}
