/*
 * Sends the friends-system HTTP requests and reports each result through its own public
 * dispatcher. These requests are friend list paging, adding and deleting a friend, message paging
 * and message deletion. Each method builds a JSON body with LitJson and passes a named request to
 * HttpClientHelper. It dispatches the response from the callback. If building or sending throws,
 * the error is logged and the same event is dispatched with a REQUST_WRAPPER_EXCEPTION response,
 * so listeners are told on failure too.
 */
using System;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using ObdaVel;
using ObdaVel.Http;
using ObdaVel.Lobby;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.Rank;
using UnityEngine;

namespace ObdaVel.Lobby
{
  public class FriendsSystemHttpService : Singleton<FriendsSystemHttpService>
  {
    /// <summary>
    /// Listeners subscribe to this dispatcher rather than to a context dispatcher.
    /// </summary>
    public EventDispatcher dispatcher = new EventDispatcher();

    public void RequestFriendList(int flag)
    {
      string uri = "getfriendlist";
      try
      {
        JsonData jsonData = new JsonData();
        // The start index pages the list; FriendsListFiller passes the count already loaded, such
        // as 20.
        jsonData["start"] = (JsonData) flag;
        string bodyData = jsonData.ToJson();
        // The payload is a two-element array of the response and the start index, so the listener
        // can tell which page returned.
        HttpClientHelper.Request("RequestFriends", "Friend", uri, (HttpResponseCallback) (responseData => this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_FRIENDS_LIST_SERVICE, new object[2]
        {
          responseData,
          flag
        })), bodyData, true, string.Empty, null);
      }
      catch (Exception ex)
      {
        // A null exception message is replaced so the log line always has text.
        string str = ex.Message != null ? ex.Message : "empty exception msg";
        Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-friendlist Err. Exception: ", str);
        HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
        this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_FRIENDS_LIST_SERVICE, new object[2]
        {
          responseData,
          flag
        });
      }
    }

    public void RequestDeleteFriend(int friendUserId)
    {
      string uri = "delfriend";
      try
      {
        JsonData jsonData = new JsonData();
        jsonData["friendid"] = (JsonData) friendUserId;
        string bodyData = jsonData.ToJson();
        HttpClientHelper.Request("DeleteFriend", "Friend", uri, (HttpResponseCallback) (responseData => this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_DELETE_FRIEND_SERVICE, responseData)), bodyData, true, string.Empty, null);
      }
      catch (Exception ex)
      {
        string str = ex.Message != null ? ex.Message : "empty exception msg";
        Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", str);
        HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
        this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_DELETE_FRIEND_SERVICE, responseData);
      }
    }

    public void RequestAddFriend(int userid)
    {
      try
      {
        JsonData jsonData = new JsonData();
        // Unlike RequestDeleteFriend, the friend id is sent as a JSON string rather than a number.
        jsonData["friendid"] = (JsonData) userid.ToString();
        string bodyData = jsonData.ToJson();
        HttpClientHelper.Request("AddFriend", "Friend", "addfriend", (HttpResponseCallback) (responseData => this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_ADD_FRIEND_RESPONSE, responseData)), bodyData, true, string.Empty, null);
      }
      catch (Exception ex)
      {
        string str = ex.Message != null ? ex.Message : "empty exception msg";
        Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", str);
        HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
        this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.EVENT_RETURN_ADD_FRIEND_RESPONSE, responseData);
      }
    }

    public void RequestMessageDatas(int type, int msgStartIndex)
    {
      try
      {
        JsonData jsonData = new JsonData();
        // FriendsMsgItemFiller passes 3 for the type and the loaded message count as the start.
        jsonData["msg_type"] = (JsonData) type;
        jsonData["start"] = (JsonData) msgStartIndex;
        string bodyData = jsonData.ToJson();
        // As with the friend list, the start index travels with the response in a two-element
        // array.
        HttpClientHelper.Request("GetMsgDatas", "Message", "getmessage", (HttpResponseCallback) (responseData => this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.Event_Request_Msg_List, new object[2]
        {
          responseData,
          msgStartIndex
        })), bodyData, true, string.Empty, null);
      }
      catch (Exception ex)
      {
        string str = ex.Message != null ? ex.Message : "empty exception msg";
        Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", str);
        HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
        this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.Event_Request_Msg_List, new object[2]
        {
          responseData,
          msgStartIndex
        });
      }
    }

    public void RequestDeleteMsg(string cMsgId)
    {
      try
      {
        JsonData jsonData = new JsonData();
        // A message id that is not a valid int makes Convert throw, so the catch dispatches the
        // exception response instead of sending the request.
        jsonData["msg_id"] = (JsonData) Convert.ToInt32(cMsgId);
        string bodyData = jsonData.ToJson();
        HttpClientHelper.Request("DelMsg", "Message", "delmessage", (HttpResponseCallback) (responseData => this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.Event_Request_Del_Msg, responseData)), bodyData, true, string.Empty, null);
      }
      catch (Exception ex)
      {
        string str = ex.Message != null ? ex.Message : "empty exception msg";
        Gaple.TFDebugLog.Error("[", this.GetType(), "]", ":", " request-login Err. Exception: ", str);
        HttpResponseData responseData = new HttpResponseData(HttpRespCode.REQUST_WRAPPER_EXCEPTION);
        this.dispatcher.Dispatch(FriendSystemNetMsgProxy.FriendsSystemServiceEvent.Event_Request_Del_Msg, responseData);
      }
    }
  }
}
