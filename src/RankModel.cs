/*
 * Stores the latest decoded list for each of the four rankings: RankNetMsgProxy writes them, and
 * the mediator and item fillers read them. Setters keep the reference passed in, so readers see
 * later changes to that object. Each slot is null until it is first set.
 */
using UnityEngine;
using LitJson;
using ObdaVel.Rank;

public class RankModel : IRankModel
{
	private RankInfo m_WorldTodayInfo { set; get; }
	private RankInfo m_WorldTotalInfo { set; get; }
	private RankInfo m_FriendsTodayInfo { set; get; }
	private RankInfo m_FriendsTotalInfo { set; get; }

	public void SetWorldTodayInfo(RankInfo info)
	{
		m_WorldTodayInfo = info;
	}
	
	public RankInfo GetWorldTodayInfo()
	{
		return m_WorldTodayInfo;
	}

	public void SetWorldTotalInfo(RankInfo info)
	{
		m_WorldTotalInfo = info;
	}
	
	public RankInfo GetWorldTotalInfo()
	{
		return m_WorldTotalInfo;
	}

	public void SetFriendsTodayInfo(RankInfo info)
	{
		m_FriendsTodayInfo = info;
	}

	public RankInfo GetFriendsTodayInfo()
	{
		return m_FriendsTodayInfo;
	}

	public void SetFriendsTotalInfo(RankInfo info)
	{
		m_FriendsTotalInfo = info;
	}
	
	public RankInfo GetFriendsTotalInfo()
	{
		return m_FriendsTotalInfo;
	}

	/// <summary>
	/// Empties the stored objects in place rather than replacing them, so each slot keeps its
	/// object.
	/// </summary>
	public void Clear()
	{
		m_WorldTodayInfo.Clear ();
		m_WorldTotalInfo.Clear ();
		m_FriendsTodayInfo.Clear ();
		m_FriendsTotalInfo.Clear ();
	}
}
