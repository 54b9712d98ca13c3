/*
 * Holds one decoded ranking list: the player's own rank text plus one entry per listed player.
 * RankInfo.Decode reads my_rank and the rank_list array from a JSON object. For each element it
 * fills a RankBaseInfo by reading single-letter keys as strings and converting them to numbers.
 * RankBaseInfo carries only fields and their defaults. Decode reports success as a bool and logs
 * conversion errors instead of throwing them.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;
using Gaple;

namespace ObdaVel.Rank
{
	public class RankInfo : JsonInterface
	{
		/// <summary>
		/// Holds "20+" after Clear and is replaced by the my_rank value during Decode.
		/// </summary>
		public string			m_cSelfRank;											//自己的排名，如果没有达到20名
		public List<RankBaseInfo>	baseList 	= new List<RankBaseInfo>();

		public RankInfo()
		{
			Clear();
		}
		
		public override void Clear()
		{	
			m_cSelfRank = "20+";
			baseList.Clear();
		}
	
		public override bool Decode (JsonData data)
		{
			try
			{
				// A root that is not an object, such as an array, fails without touching the
				// current values.
				if(null == data || false == data.IsObject)
				{
					return false;
				}				
				string key = "my_rank";
				// Written before rank_list is checked, so a response without the list still
				// replaces the self rank even though Decode returns false.
				m_cSelfRank = JsonHelper.GetStringFromObj(data, key);
				key = "rank_list";
				List<JsonData> listdata = JsonHelper.GetListFromObj(data, key);
				if(null == listdata)
				{
					return false;
				}
				// Old entries are dropped only once the list is known to exist. If a later element
				// fails to convert, the list keeps the entries added before it and Decode returns
				// false.
				baseList.Clear();
				for (int i = 0; i < listdata.Count; ++i)
				{
					RankBaseInfo elem = new RankBaseInfo();
					JsonData item = listdata[i];
					key = "a";
					string tempS = JsonHelper.GetStringFromObj(item, key);
					// Numeric fields arrive as strings; for example "a":"1001" becomes user id
					// 1001. A non-numeric string throws a FormatException, and the catch below
					// turns it into false.
					elem.m_nUserId = Convert.ToUInt64(tempS);
					key = "b";
					elem.m_cUserName = JsonHelper.GetStringFromObj(item, key);
					key = "c";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserImgId = Convert.ToInt32(tempS);
					key = "d";
					elem.m_cUserImgUrl = JsonHelper.GetStringFromObj(item, key);
					key = "e";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserSex = Convert.ToInt32(tempS);
					key = "f";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nCurChips = Convert.ToUInt64(tempS);
					key = "h";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserLevel = Convert.ToInt32(tempS);
					key = "l";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserState = Convert.ToInt32(tempS);
					key = "m";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nRoomId = Convert.ToInt32(tempS);
					key = "n";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nRoomBlind = Convert.ToInt32(tempS);
					key = "p";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserRanking = Convert.ToInt32(tempS);
					key = "r";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nUserRankingChip = Convert.ToInt64(tempS);
					key = "s";
					tempS = JsonHelper.GetStringFromObj(item, key);
					elem.m_nIsFriend = Convert.ToInt32(tempS);
					
					key = "is_fb_friend";
					// Read directly as an int rather than converted from a string like the
					// single-letter keys.
					elem.m_nIsFbFriend = JsonHelper.GetIntFromObj (item, key);
					
					baseList.Add(elem);
				}
				return true;
			}
			catch(Exception _error)
			{
				string _exception = (_error.Message != null ? _error.Message : "empty exception msg");
				TFDebugLog.Error(new object[] {"[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", _exception});
			}			
			return false;
		}	
	}

	/// <summary>
	/// One row of a ranking list; the constructor calls Clear to set the field defaults.
	/// </summary>
	public class RankBaseInfo : JsonInterface
	{
		public ulong 	m_nUserId		;
		public string 	m_cUserName		;
		public int		m_nUserImgId	;		//头像ID
		public string	m_cUserImgUrl	;		//用户自定义头像地址。如果为空则使用默认头像
		public int      m_nUserSex		;
		public ulong 	m_nCurChips		;
		public int 		m_nUserLevel	;
		public int 		m_nUserState	;
		public int 		m_nRoomId		;
		public int 		m_nRoomBlind	;
		public int 		m_nUserRanking	;	
		public long 	m_nUserRankingChip	;	
		public int 		m_nIsFriend		;
		public int 		m_nIsFbFriend	;

		public RankBaseInfo()
		{
			Clear();
		}

		public override void Clear()
		{
			m_nUserId = 0;
			m_cUserName = String.Empty;
			m_nUserImgId = 0;
			m_cUserImgUrl = String.Empty;
			m_nUserSex = 0;	
			m_nCurChips = 0;
			// Level defaults to 1, while every other numeric field defaults to 0.
			m_nUserLevel = 1;
			m_nUserState = 0;
			m_nRoomId = 0;
			m_nRoomBlind = 0;
			m_nUserRanking = 0;
			m_nUserRankingChip = 0;
			m_nIsFriend = 0;
			m_nIsFbFriend = 0;
		}
	}

}	// end of namespace ObdaVel.Rank
