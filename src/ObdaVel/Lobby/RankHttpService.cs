/*
 * Fetches one of four ranking lists over HTTP and reports each result on this singleton's own
 * dispatcher. Every public method builds a JSON body that holds only a numeric rank_type and sends
 * it through HttpClientHelper to the same getrank endpoint. Its completion callback then
 * dispatches a per-list event whose payload is an object array of the response and that same
 * number. The number lets a single listener tell the lists apart: 1 is world today, 2 world total,
 * 3 friends today and 4 friends total.
 */
using System;
using LitJson;
using Gaple;
using ObdaVel.Main;
using ObdaVel.Json;
using ObdaVel.Utils;
using ObdaVel.Pattern;
using ObdaVel.Http;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace ObdaVel.Lobby
{
	public class RankHttpService : Singleton<RankHttpService> 
	{
		/// <summary>
		/// Per-list result events go out on this dispatcher rather than an injected one;
		/// RankNetMsgProxy subscribes its handler to all four event keys here.
		/// </summary>
		public EventDispatcher	dispatcher = new EventDispatcher();
		/// <summary>
		/// Sends rank_type 1, so the request body serializes to {"rank_type":1}.
		/// </summary>
		public void RequestWorldTodayRankList()
		{
			try 
			{
				JsonData json = new JsonData();
				json["rank_type"] = 1;
				string json_str = json.ToJson();
				// The callback tags the response with 1 so the listener stores it in the
				// world-today slot; this tag must match rank_type, or the results land in the
				// wrong list.
				HttpClientHelper.Request("RequestRank", "Famerank", "getrank", (responseData)=>	
				{
					dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_WORLD_TODAY_RANK_LIST_SERVICE, new object[]{responseData, 1});
				}, json_str);
			}
			catch (Exception _e) 
			{
				// An exception raised while building or sending the request becomes a response
				// with code 301, dispatched on the same event with the same tag. The listener
				// therefore still gets a reply and still hides its loading indicator.
				string _exception = (_e.Message != null ? _e.Message : "empty exception msg");
				TFDebugLog.Error (new object[] {"[", GetType(), "]", ":", " request-ranklist Err. Exception: ", _exception});
				HttpResponseData responseData = new HttpResponseData((HttpRespCode)301);
				dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_WORLD_TODAY_RANK_LIST_SERVICE, new object[]{responseData, 1});
			}
		}

		public void RequestWorldTotalRankList()
		{
			try 
			{
				JsonData json = new JsonData();
				// Same flow as the world-today request, with rank_type 2 and the world-total
				// event.
				json["rank_type"] = 2;
				string json_str = json.ToJson();
				HttpClientHelper.Request("RequestRank", "Famerank", "getrank", (responseData)=>	
				{
					dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_WORLD_TOTAL_RANK_LIST_SERVICE, new object[]{responseData, 2});
				}, json_str);
			}
			catch (Exception _e) 
			{
				string _exception = (_e.Message != null ? _e.Message : "empty exception msg");
				TFDebugLog.Error (new object[] {"[", GetType(), "]", ":", " request-ranklist Err. Exception: ", _exception});
				HttpResponseData responseData = new HttpResponseData((HttpRespCode)301);
				dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_WORLD_TOTAL_RANK_LIST_SERVICE, new object[]{responseData, 2});
			}
		}

		public void RequestFriendsTodayRankList()
		{
			try 
			{
				JsonData json = new JsonData();
				// Uses rank_type 3 and the friends-today event; the fallback path below also tags
				// its response with 3.
				json["rank_type"] = 3;
				string json_str = json.ToJson();
				HttpClientHelper.Request("RequestRank", "Famerank", "getrank", (responseData)=>	
				{
					dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_FRIENDS_TODAY_RANK_LIST_SERVICE, new object[]{responseData, 3});
				}, json_str);
			}
			catch (Exception _e) 
			{
				string _exception = (_e.Message != null ? _e.Message : "empty exception msg");
				TFDebugLog.Error (new object[] {"[", GetType(), "]", ":", " request-ranklist Err. Exception: ", _exception});
				HttpResponseData responseData = new HttpResponseData((HttpRespCode)301);
				dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_FRIENDS_TODAY_RANK_LIST_SERVICE, new object[]{responseData, 3});
			}
		}

		public void RequestFriendsTotalRankList()
		{
			try 
			{
				JsonData json = new JsonData();
				// Uses rank_type 4 and the friends-total event, with the same tag on both paths.
				json["rank_type"] = 4;
				string json_str = json.ToJson();
				HttpClientHelper.Request("RequestRank", "Famerank", "getrank", (responseData)=>	
				{
					dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_FRIENDS_TOTAL_RANK_LIST_SERVICE, new object[]{responseData, 4});
				}, json_str);
			}
			catch (Exception _e) 
			{
				string _exception = (_e.Message != null ? _e.Message : "empty exception msg");
				TFDebugLog.Error (new object[] {"[", GetType(), "]", ":", " request-ranklist Err. Exception: ", _exception});
				HttpResponseData responseData = new HttpResponseData((HttpRespCode)301);
				dispatcher.Dispatch(RankNetMsgProxy.RankServiceEvent.EVENT_RETURN_FRIENDS_TOTAL_RANK_LIST_SERVICE, new object[]{responseData, 4});
			}
		}
	}	// end of class
}	// end of namespace
