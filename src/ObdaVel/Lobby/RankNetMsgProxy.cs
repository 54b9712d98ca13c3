/*
 * Turns ranking responses into stored model data and UI refresh events. Init subscribes one
 * handler to all four result events of the RankHttpService singleton. The handler hides the
 * loading indicator, unpacks the response and list number, decodes the body into a RankInfo,
 * stores it in the matching model slot and dispatches the matching refresh event on the global
 * dispatcher. Init must run before any request is sent, or results never reach the model.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Http;
using ObdaVel.Rank;
using ObdaVel.Pattern;
using ObdaVel.Utils;

namespace ObdaVel.Lobby
{
	public class RankNetMsgProxy : IRankNetMsgProxy
	{
		// server service event
		public enum RankServiceEvent
		{
			EVENT_RETURN_WORLD_TODAY_RANK_LIST_SERVICE = 0,
			EVENT_RETURN_WORLD_TOTAL_RANK_LIST_SERVICE,
			EVENT_RETURN_FRIENDS_TODAY_RANK_LIST_SERVICE,
			EVENT_RETURN_FRIENDS_TOTAL_RANK_LIST_SERVICE,
		}

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher m_globalDispatcher { get; set; }
		[Inject]
		public IRankModel m_rank_model { get; set; }

		/// <summary>
		/// Passes true, which adds the four subscriptions; they stay in place until
		/// _UpdateListener(false) is called.
		/// </summary>
		public void Init()
		{
			_UpdateListener (true);
		}	

		private void _UpdateListener(bool toAdd)
		{
			RankHttpService httpService = Singleton<RankHttpService>.Instance;
			httpService.dispatcher.UpdateListener (toAdd, RankServiceEvent.EVENT_RETURN_WORLD_TODAY_RANK_LIST_SERVICE,			_OnCompleteRequestRankList);
			httpService.dispatcher.UpdateListener (toAdd, RankServiceEvent.EVENT_RETURN_WORLD_TOTAL_RANK_LIST_SERVICE,				_OnCompleteRequestRankList);
			httpService.dispatcher.UpdateListener (toAdd, RankServiceEvent.EVENT_RETURN_FRIENDS_TODAY_RANK_LIST_SERVICE,			_OnCompleteRequestRankList);
			httpService.dispatcher.UpdateListener (toAdd, RankServiceEvent.EVENT_RETURN_FRIENDS_TOTAL_RANK_LIST_SERVICE,			_OnCompleteRequestRankList);
		}

	

		private void _OnCompleteRequestRankList(IEvent evt)
		{
			// Loading is hidden first, so every outcome ends the indicator, including the early
			// returns below.
			m_globalDispatcher.Dispatch(RankEvent.EVENT_SHOW_DATA_LOADING, false);
			
			// RankHttpService fixes the payload layout: index 0 holds the response and index 1 the
			// list number, 1 to 4.
			object[] data = evt.data as object[];
			HttpResponseData responseData = data [0] as HttpResponseData;
			int type = (int)data [1];
			
			if(HttpTipsHelper.ChekHttpRespNetworkFailed(responseData))
			{
				return;
			}

			if (null == responseData)
			{
				Gaple.TFDebugLog.Error (new object[] {"response is null"});
				return;
			}
			
			//success
			if (responseData.flag == HttpRespCode.SUCCESS)
			{
				RankInfo temp = new RankInfo ();
				// On success, an empty body is stored as an empty RankInfo (self rank "20+", no
				// entries), but only for list 1. For lists 2 to 4 the model is left as it was and
				// no refresh is sent.
				if (string.IsNullOrEmpty (responseData.responseBody))
				{
					if (1 == type)
					{
						//没返回，视为没有排名
						m_rank_model.SetWorldTodayInfo (temp);
						m_globalDispatcher.Dispatch (RankEvent.EVENT_REFRESH_RANK_WORLD_TODAY_LIST);
					}
				}
				else
				{
					// A failed decode stores nothing and dispatches no refresh, so the model keeps
					// its previous data for that list.
					bool ret = temp.Decode (responseData.responseBody);
					if (ret)
					{
						if(1 == type)
						{
							m_rank_model.SetWorldTodayInfo(temp);
							m_globalDispatcher.Dispatch (RankEvent.EVENT_REFRESH_RANK_WORLD_TODAY_LIST);
						}
						else if(2 == type)
						{
							m_rank_model.SetWorldTotalInfo(temp);
							m_globalDispatcher.Dispatch(RankEvent.EVENT_REFRESH_RANK_WORLD_TOTAL_LIST);
						}
						else if(3 == type)
						{
							m_rank_model.SetFriendsTodayInfo(temp);
							m_globalDispatcher.Dispatch(RankEvent.EVENT_REFRESH_RANK_FRIENDS_TODAY_LIST);
						}
						else if(4 == type)
						{
							m_rank_model.SetFriendsTotalInfo(temp);
							m_globalDispatcher.Dispatch(RankEvent.EVENT_REFRESH_RANK_FRIENDS_TOTAL_LIST);
						}
					}
				}
			}
			else
			{
				// Any flag other than success shows a generic bad-network tip for 2 seconds
				// instead of updating the list.
				TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
				return;
			}
		}
	}
}
