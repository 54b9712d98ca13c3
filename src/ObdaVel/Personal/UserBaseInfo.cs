/*
 * Stores one user's profile and statistics and fills them from server JSON in four forms.
 * Decode(JObject) reads named keys through Json.NET. DecodePart1 and DecodePart2 read the identity
 * half and the statistics half of the LitJson form. Decode(JsonData) reads both halves in one
 * call. DecodeEncry reads single-letter keys and is the only decoder that also fills the
 * biggest-chip, gift and friend fields. No decoder calls Clear first, so any field a decoder does
 * not read keeps its earlier value. Clear sets the defaults, and CloneInfo makes a separate copy.
 */
using LitJson;
using System;
using UnityEngine;
using ObdaVel.Utils;
using ObdaVel.Public;
using ObdaVel.Json;
using Gaple;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Personal {
	/// <summary>
	/// Holds 18 data fields, and Clear, CloneInfo and IsValid all work over them.
	/// </summary>
	public class UserBaseInfo : JsonInterface {
        /// <summary>
        /// Is false right after construction or Clear, because userID is 0 and userType is
        /// USER_TYPE_INVALID. It becomes true once a decode sets a nonzero id and any other type.
        /// </summary>
        public bool IsValid {
            get {
                return (userID != 0 && userType != UserAccountType.USER_TYPE_INVALID);
            }
        }

		public uint userID ;
		/// <summary>
		/// 用户账户类型.
		/// </summary>
		public UserAccountType userType ;

		/// <summary>
		/// 账号.
		/// </summary>
		public string userAccount ;

		/// <summary>
		/// 用户姓名.
		/// </summary>
		public string userName ;

		/// <summary>
		/// 用户头像ID. 预留字段
		/// </summary>
		public int userImgId ;

		/// <summary>
		/// 用户头像Url. 预留字段
		/// </summary>
		public string userImgUrl ;

		/// <summary>
		/// 性别 1 男 2 女
		/// </summary>
		public UserSex userSex ;

		/// <summary>
		/// 总筹码.
		/// </summary>
		public ulong userTotalChips ;

		/// <summary>
		/// 当前等级经验值
		/// </summary>
		public ulong userExp ;

		/// <summary>
		/// 升级需要的经验值
		/// </summary>
		public ulong userExpUpgrade ;

		/// <summary>
		/// 等级.
		/// </summary>
		public int userLevel ;

		/// <summary>
		///赢的总局数 
		/// </summary>
		public uint userTotalWinRounds ;

		/// <summary>
		/// 输的总局数
		/// </summary>
		public uint userTotalLostRounds ;

		/// <summary>
		/// 玩家胜利时，赢取的最大有效积分
		/// </summary>
		public ulong userBiggestWin ;

		/// <summary>
		/// 玩家拥有的最大有效积分
		/// </summary>
		public ulong userBiggestChip ;
        
		/// <summary>
		/// 玩家的赠送的头像号码
		/// </summary>
		public int userGiftId ;

        /// <summary>
        /// 是否已是好友
        /// </summary>
        public bool bIsFriend ;

		/// <summary>
		/// 玩家赠送的头像url 预留字段
		/// </summary>
        public string cGiftUrl;

        /// <summary>
        /// Clear gives a new instance the defaults: level 1, empty strings, zero counters.
        /// </summary>
        public UserBaseInfo() {
			Clear ();
		}

		/// <summary>
		/// Resets all 18 fields. userLevel goes to 1, not 0, and userSex goes to Male.
		/// </summary>
		public override void Clear() {
			userID = 0;
			userType = UserAccountType.USER_TYPE_INVALID;
			userAccount = string.Empty;
			userName = string.Empty;
			userImgId = 0;
			userImgUrl = string.Empty;
			userSex = UserSex.Male;
			userTotalChips = 0;
			userExp = 0;
			userExpUpgrade = 0;
			userLevel = 1;
			userTotalWinRounds = 0;
			userTotalLostRounds = 0;
			userBiggestWin = 0;
			userBiggestChip = 0;

			userGiftId = 0;

            bIsFriend = false;
            cGiftUrl = string.Empty;
		}

        /// <summary>
        /// Copies all 18 fields into a new object, so later changes to either object do not affect
        /// the other. The strings are shared, but strings cannot be changed in place.
        /// </summary>
        public UserBaseInfo CloneInfo()
        {
            UserBaseInfo userInfo = new UserBaseInfo();
            userInfo.userID = this.userID;
            userInfo.userType = this.userType;
            userInfo.userAccount = this.userAccount;
            userInfo.userName = this.userName;
            userInfo.userImgId = this.userImgId;
            userInfo.userImgUrl = this.userImgUrl;
            userInfo.userSex = this.userSex;
            userInfo.userTotalChips = this.userTotalChips;
            userInfo.userExp = this.userExp;
            userInfo.userExpUpgrade = this.userExpUpgrade;
            userInfo.userLevel = this.userLevel;
            userInfo.userTotalWinRounds = this.userTotalWinRounds;
            userInfo.userTotalLostRounds = this.userTotalLostRounds;
            userInfo.userBiggestWin = this.userBiggestWin;
            userInfo.userBiggestChip = this.userBiggestChip;
            userInfo.userGiftId = this.userGiftId;
            userInfo.bIsFriend = this.bIsFriend;
            userInfo.cGiftUrl = this.cGiftUrl;

            return userInfo;
        }

        //解析用户大厅的详细信息
        public bool Decode(JObject data )
        {
            // Any exception raised by a read is logged, and the method then returns false. Fields
            // assigned before the failure keep their new values.
            try
            {
                // A null token or a non-object token, such as an array, is rejected before any
                // field is touched.
                if (null == data || data.Type != JTokenType.Object) {
                    return false;
                }
                string strNodeName = "user_id";
                userID = JsonNetHelper.GetUintFromObj(data,strNodeName, 0u);
                strNodeName = "user_type";
                // The int from JSON is cast to the enum without a range check, so unknown numbers
                // are stored as they are.
                userType = (UserAccountType)JsonNetHelper.GetIntFromObj(data, strNodeName, 0);
                strNodeName = "user_account";
                userAccount = JsonNetHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_name";
                userName = JsonNetHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_image_id";
                userImgId = JsonNetHelper.GetIntFromObj(data, strNodeName, 0);
                strNodeName = "head_url";
                userImgUrl = JsonNetHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_sex";
                // Same unchecked cast for sex. The default passed here is 0, while Clear uses
                // Male.
                userSex = (UserSex)JsonNetHelper.GetIntFromObj(data, strNodeName, 0);
                strNodeName = "user_chips";
                userTotalChips = JsonNetHelper.GetUint64FromObj(data, strNodeName, 0);

                strNodeName = "user_exp";
                userExp = JsonNetHelper.GetUint64FromObj(data, strNodeName, 0);
                strNodeName = "user_exp_upgrade";
                userExpUpgrade = JsonNetHelper.GetUint64FromObj(data, strNodeName, 0);
                strNodeName = "user_level";
                // A missing level key is read with the default 0 passed, not the 1 that Clear
                // sets.
                userLevel = JsonNetHelper.GetIntFromObj(data, strNodeName, 0);
                strNodeName = "user_total_win_rounds";
                userTotalWinRounds = JsonNetHelper.GetUintFromObj(data, strNodeName, 0);
                strNodeName = "user_total_lose_rounds";
                userTotalLostRounds = JsonNetHelper.GetUintFromObj(data, strNodeName, 0);
                strNodeName = "user_max_winpot";
                userBiggestWin = JsonNetHelper.GetUint64FromObj(data, strNodeName, 0);

                return true;
            }
            catch (Exception exception)
            {
                TFDebugLog.Exception(exception);
            }
            return false;

        }

        /// <summary>
        /// Reads only the seven identity fields, from user_id through user_sex. The chips,
        /// experience, level and round fields are left untouched.
        /// </summary>
        public bool DecodePart1(JsonData data) {
            try {
                if (null == data || !data.IsObject) {
                    return false;
                }
				string strNodeName = "user_id";
				userID = JsonHelper.GetUintFromObj(data,strNodeName);
                strNodeName = "user_type";
				userType = (UserAccountType)JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "user_account";
				userAccount = JsonHelper.GetStringFromObj(data, strNodeName,string.Empty);
                strNodeName = "user_name";
				userName = JsonHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_image_id";
				userImgId = JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "head_url";
				userImgUrl = JsonHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_sex";
				userSex = (UserSex)JsonHelper.GetIntFromObj(data, strNodeName);
				return true;
            } catch (System.Exception e) {
				// Falls back to fixed text so that the log line always has a message part.
				string msg = e.Message != null ? e.Message : "empty exception msg";
				TFDebugLog.Error ("[",this.GetType() ,"]  :","Decode From JsonData Err. Exception: ", msg, " exType: ", e.GetType ());
			}
			return false;
		}
        /// <summary>
        /// Reads only the statistics keys, from user_chips through user_max_winpot, and leaves the
        /// identity fields as they are. Calling DecodePart1 and then DecodePart2 on the same data
        /// sets the same fields as Decode(JsonData).
        /// </summary>
        public bool DecodePart2(JsonData data)
        {
            try
            {
                if (null == data || !data.IsObject)
                {
                    return false;
                }
                string strNodeName = "user_chips";
                userTotalChips = JsonHelper.GetUint64FromObj(data, strNodeName);

                strNodeName = "user_exp";
                userExp = JsonHelper.GetUint64FromObj(data, strNodeName);
                strNodeName = "user_exp_upgrade";
                userExpUpgrade = JsonHelper.GetUint64FromObj(data, strNodeName);
                strNodeName = "user_level";
                userLevel = JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "user_total_win_rounds";
                userTotalWinRounds = JsonHelper.GetUintFromObj(data, strNodeName);
                strNodeName = "user_total_lose_rounds";
                userTotalLostRounds = JsonHelper.GetUintFromObj(data, strNodeName);
                strNodeName = "user_max_winpot";
                userBiggestWin = JsonHelper.GetUint64FromObj(data, strNodeName);

                return true;
            }
            catch (System.Exception e)
            {
                string msg = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]  :", "Decode From JsonData Err. Exception: ", msg, " exType: ", e.GetType());
            }
            return false;
            
        }

        /// <summary>
        /// Reads the same key names as Decode(JObject), but through the LitJson helpers.
        /// userBiggestChip, userGiftId, bIsFriend and cGiftUrl are not read and keep their previous
        /// values.
        /// </summary>
        public override bool Decode(JsonData data) {
			try {
				if(null == data || !data.IsObject) {
					return false;
				}
				string strNodeName = "user_id";
				userID = JsonHelper.GetUintFromObj(data,strNodeName);
                strNodeName = "user_type";
				userType = (UserAccountType)JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "user_account";
				userAccount = JsonHelper.GetStringFromObj(data, strNodeName,string.Empty);
                strNodeName = "user_name";
				userName = JsonHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_image_id";
				userImgId = JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "head_url";
				userImgUrl = JsonHelper.GetStringFromObj(data, strNodeName, string.Empty);
                strNodeName = "user_sex";
				userSex = (UserSex)JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "user_chips";
				userTotalChips = JsonHelper.GetUint64FromObj(data, strNodeName);

                strNodeName = "user_exp";
				userExp = JsonHelper.GetUint64FromObj(data, strNodeName);
                strNodeName = "user_exp_upgrade";
				userExpUpgrade = JsonHelper.GetUint64FromObj(data, strNodeName);
                strNodeName = "user_level";
				userLevel = JsonHelper.GetIntFromObj(data, strNodeName);
                strNodeName = "user_total_win_rounds";
				userTotalWinRounds = JsonHelper.GetUintFromObj(data, strNodeName);
                strNodeName = "user_total_lose_rounds";
				userTotalLostRounds = JsonHelper.GetUintFromObj(data, strNodeName);
                strNodeName = "user_max_winpot";
				userBiggestWin = JsonHelper.GetUint64FromObj(data, strNodeName);

				return true;
            } catch (System.Exception e) {
				string msg = e.Message != null ? e.Message : "empty exception msg";
				TFDebugLog.Error ("[",this.GetType() ,"]  :","Decode From JsonData Err. Exception: ", msg, " exType: ", e.GetType ());
			}
			return false;
		}

		/// <summary>
		/// Reads keys "a" through "w" in place of full names. It returns true on success and also
		/// after a caught exception. Only a null or non-object input returns false.
		/// </summary>
		public bool DecodeEncry(JsonData jobj) {
			try {
				if (jobj == null || !jobj.IsObject) {
					return false;
				}
				// body holds the key being read, so it names the key that was current if an
				// exception is thrown.
				string body = "a";

                body = "a"; userID = JsonHelper.GetUintFromObj(jobj, body);
				body = "b"; userType = (UserAccountType)JsonHelper.GetIntFromObj(jobj, body);
				body = "c"; userAccount = JsonHelper.GetStringFromObj(jobj, body, string.Empty);
				body = "d"; userName = JsonHelper.GetStringFromObj(jobj, body, string.Empty);
				body = "e"; userImgId = JsonHelper.GetIntFromObj(jobj, body);
				body = "f"; userImgUrl = JsonHelper.GetStringFromObj(jobj, body, string.Empty);
				body = "g"; userSex = (UserSex)JsonHelper.GetIntFromObj(jobj, body);
				body = "h"; userTotalChips = JsonHelper.GetUint64FromObj(jobj, body);
				// Keys "i" and "m" to "p" are skipped: they are assigned to body but never read.
				body = "i"; /*不再传这个参数*/
				body = "j"; userLevel = JsonHelper.GetIntFromObj(jobj, body);
				body = "k"; userExp = JsonHelper.GetUint64FromObj(jobj, body);
				body = "l"; userExpUpgrade = JsonHelper.GetUint64FromObj(jobj, body);
				body = "m"; /* 不再传这个参数，未使用 */
				body = "n"; /* 不再传这个参数 */
				body = "o"; /* 不再传这个参数 */
				body = "p"; /* 不再传这个参数 */
				body = "q"; userTotalWinRounds = JsonHelper.GetUintFromObj(jobj, body);
				body = "r"; userTotalLostRounds = JsonHelper.GetUintFromObj(jobj, body);
				body = "s"; userBiggestChip = JsonHelper.GetUint64FromObj(jobj, body);
				body = "t"; userBiggestWin = JsonHelper.GetUint64FromObj(jobj, body);

				body = "u"; userGiftId = JsonHelper.GetIntFromObj(jobj, body);
                // Any nonzero int counts as friend. For example, 2 gives true and 0 gives false.
                body = "v"; bIsFriend = 0 == JsonHelper.GetIntFromObj(jobj, body) ? false : true;
                body = "w"; cGiftUrl = JsonHelper.GetStringFromObj(jobj, body, string.Empty);
            } catch (Exception e) {
				string msg = e.Message != null ? e.Message : "empty exception msg";
				TFDebugLog.Error ("[",this.GetType() ,"]", ":","DecodeEncry From JsonData Err. Exception: ", msg);
				TFDebugLog.Exception (e);
			}

			// This is reached after the catch as well as after normal completion.
			return true;
		}
	}

}
