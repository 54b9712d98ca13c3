/*
 * Switches the ranking panel between its four list views and a no-friends placeholder in response
 * to events on the mediator's dispatcher. Selecting a tab records it in m_RankState and updates
 * the views at once. A refresh event, sent after new data is stored in the model, changes the
 * views only if its list is the current tab, so a late response for another tab cannot replace
 * what is shown. Friends lists with fewer than two entries show the placeholder instead. A
 * separate event shows or hides the loading indicator.
 */
using System;
using ObdaVel.Main;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

public class RankMeditor : EventMediator
{
	public enum RankState
	{
		WORLD_TODAY,
		WORLD_TOTAL,
		FRIENDS_TODAY,
		FRIENDS_TOTAL,
	}

	/// <summary>
	/// Starts as WORLD_TODAY, the enum's first value, until a tab is selected.
	/// </summary>
	public RankState m_RankState;

	[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
	public IEventDispatcher CrossDispatcher { get; set; }

	[Inject]
	public RankView m_view { get; set; }

	[Inject]
	public IRankModel m_rank_model { get; set; }

	/// <summary>
	/// updateListener serves both directions, so any handler added there is also removed when the
	/// mediator is removed.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();
		updateListener(true);
	}

	public override void OnRemove()
	{
		base.OnRemove ();
		updateListener (false);
	}

	void updateListener(bool toAdd)
	{
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_SELECT_RANK_TAB_WORLD_TODAY_LIST,				_EventSelectWorldTodayList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_SELECT_RANK_TAB_WORLD_TOTAL_LIST,				_EventSelectWorldTotalList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_SELECT_RANK_TAB_FRIENDS_TODAY_LIST,			_EventSelectFriendsTodayList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_SELECT_RANK_TAB_FRIENDS_TOTAL_LIST,			_EventSelectFriendsTotalList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_REFRESH_RANK_WORLD_TODAY_LIST,				_EventRefreshWorldTodayList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_REFRESH_RANK_WORLD_TOTAL_LIST,				_EventRefreshWorldTotalList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_REFRESH_RANK_FRIENDS_TODAY_LIST,			_EventRefreshFriendsTodayList);
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_REFRESH_RANK_FRIENDS_TOTAL_LIST,			_EventRefreshFriendsTotalList);
		
		dispatcher.UpdateListener(toAdd, RankEvent.EVENT_SHOW_DATA_LOADING,							_eventShowDataLoadingCallBack);
	}

	private void _eventShowDataLoadingCallBack(IEvent evt)
	{
		// bool : 打开或者关闭loading 标志
		bool isShowDataLoading = (bool)evt.data;
		// RankNetMsgProxy sends false as soon as each ranking response arrives.
		m_view.ShowLoading(isShowDataLoading);
	}

	private void CloseView()
	{
		m_view.CloseRankPanel ();
	}

	private void _EventRefreshFriendsTodayList()
	{
		// Drops refreshes while another tab is shown; the new data is already in the model, and
		// selecting this tab later reads it from there.
		if(m_RankState != RankState.FRIENDS_TODAY)
		{
			return;
		}
		if(null == m_rank_model.GetFriendsTodayInfo())
		{
			return;
		}
		// A list of zero or one entry counts as no friends and shows only the placeholder; two or
		// more entries show the friends-today list.
		if(m_rank_model.GetFriendsTodayInfo().baseList.Count < 2)
		{
			m_view.ShowNoFriendsRoot(true);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(false);
			m_view.ShowFriendsTotalListScrollview(false);
		}
		else
		{
			m_view.ShowNoFriendsRoot(false);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(true);
			m_view.ShowFriendsTotalListScrollview(false);
		}
	}

	private void _EventRefreshWorldTotalList()
	{
		// World lists have no placeholder case: the scroll view is shown whatever the entry count.
		if(m_RankState != RankState.WORLD_TOTAL)
		{
			return;
		}
		m_view.ShowNoFriendsRoot(false);
		m_view.ShowWorldTodayListScrollview(false);
		m_view.ShowWorldTotalListScrollview(true);			
		m_view.ShowFriendsTodayListScrollview(false);
		m_view.ShowFriendsTotalListScrollview(false);
	}

	private void _EventRefreshFriendsTotalList()
	{
		if(m_RankState != RankState.FRIENDS_TOTAL)
		{
			return;
		}
		if(null == m_rank_model.GetFriendsTotalInfo())
		{
			return;
		}
		if(m_rank_model.GetFriendsTotalInfo().baseList.Count < 2)
		{
			m_view.ShowNoFriendsRoot(true);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(false);
			m_view.ShowFriendsTotalListScrollview(false);
		}
		else
		{
			m_view.ShowNoFriendsRoot(false);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);			
			m_view.ShowFriendsTodayListScrollview(false);
			m_view.ShowFriendsTotalListScrollview(true);
		}
	}

	/// <summary>
	/// Same tab check as the other refreshes, and no entry-count check.
	/// </summary>
	private void _EventRefreshWorldTodayList()
	{
		if(m_RankState != RankState.WORLD_TODAY)
		{
			return;
		}
		m_view.ShowNoFriendsRoot(false);
		m_view.ShowWorldTodayListScrollview(true);
		m_view.ShowWorldTotalListScrollview(false);
		m_view.ShowFriendsTodayListScrollview(false);
		m_view.ShowFriendsTotalListScrollview(false);
	}

	private void _EventSelectWorldTodayList()
	{
		// State is set first, so later refreshes for this tab are accepted.
		m_RankState = RankState.WORLD_TODAY;
		m_view.ShowNoFriendsRoot(false);
		m_view.ShowWorldTodayListScrollview(true);
		m_view.ShowWorldTotalListScrollview(false);
		m_view.ShowFriendsTodayListScrollview(false);
		m_view.ShowFriendsTotalListScrollview(false);
	}

	private void _EventSelectWorldTotalList()
	{
		m_RankState = RankState.WORLD_TOTAL;
		m_view.ShowNoFriendsRoot(false);
		m_view.ShowWorldTodayListScrollview(false);	
		m_view.ShowWorldTotalListScrollview(true);
		m_view.ShowFriendsTodayListScrollview(false);
		m_view.ShowFriendsTotalListScrollview(false);
	}

	private void _EventSelectFriendsTodayList()
	{
		// The state changes even when the model has no data yet. In that case the views stay as
		// they were until a friends-today refresh arrives.
		m_RankState = RankState.FRIENDS_TODAY;
		if(null == m_rank_model.GetFriendsTodayInfo())
		{
			return;
		}
		if(m_rank_model.GetFriendsTodayInfo().baseList.Count < 2)
		{
			m_view.ShowNoFriendsRoot(true);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(false);										
			m_view.ShowFriendsTotalListScrollview(false);
		}
		else
		{
			m_view.ShowNoFriendsRoot(false);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(true);										
			m_view.ShowFriendsTotalListScrollview(false);
		}
	}

	private void _EventSelectFriendsTotalList()
	{
		// Same entry-count rule as friends today, checked against the friends-total slot.
		m_RankState = RankState.FRIENDS_TOTAL;
		if(null == m_rank_model.GetFriendsTotalInfo())
		{
			return;
		}
		if(m_rank_model.GetFriendsTotalInfo().baseList.Count < 2)
		{
			m_view.ShowNoFriendsRoot(true);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(false);										
			m_view.ShowFriendsTotalListScrollview(false);
		}
		else
		{
			m_view.ShowNoFriendsRoot(false);
			m_view.ShowWorldTodayListScrollview(false);
			m_view.ShowWorldTotalListScrollview(false);
			m_view.ShowFriendsTodayListScrollview(false);										
			m_view.ShowFriendsTotalListScrollview(true);
		}
	}
}
