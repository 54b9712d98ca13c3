/*
 * Connects the friends-system view to the friend list and message models by handling
 * friends-system events. The same toggle adds listeners on registration and removes them on
 * removal, so a handler added in updateListener is removed there too. Local dispatcher events
 * cover list display, add and delete results, and the loading indicator. The tab red-point refresh
 * arrives through the cross-context dispatcher instead. Each delete handler updates the model
 * first and then the view with the same id.
 */
using System.Collections.Generic;
using Obdavel.Lobby;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.FriendsSystem;
using ObdaVel;
using ObdaVel.Main;

public class FriendsSystemMeditor : EventMediator
{
  public List<FriendsBaseInfo> storeFriendInfoList = new List<FriendsBaseInfo>();

  [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
  public IEventDispatcher CrossDispatcher { get; set; }

  [Inject]
  public FriendsSystemView m_view { get; set; }

  [Inject]
  public IFriendsListDataModel m_friend_model { get; set; }

  [Inject]
  public IFriendMsgModel m_friend_msg_model { get; set; }

  public override void OnRegister()
  {
    base.OnRegister();
    this.updateListener(true);
  }

  public override void OnRemove()
  {
    base.OnRemove();
    this.updateListener(false);
  }

  private void updateListener(bool toAdd)
  {
    // Handlers that read a payload use EventCallback, and the others use EmptyCallback.
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_SHOW_FRIENDS_LIST, new EmptyCallback(this._EventReturnQuestFriendListRespCallBack));
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_SHOW_FRIENDS_MSG_LIST, new EmptyCallback(this._EventShowFriendsMsgListCallBack));
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_ADD_FRIEND_SUCESS, new EmptyCallback(this._EventAddFriendsResponceCallBack));
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_DELE_FRIEND_SUCESS, new EventCallback(this._EventDeleteFrind));
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_DELE_FRIEND_MSG_SUCESS, new EventCallback(this._EventDeleteFrindMsg));
    this.CrossDispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_REFRESH_TAB_RED_POINT, new EmptyCallback(this._refreshTabRedPoint));
    this.dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, new EventCallback(this._eventShowDataLoadingCallBack));
  }

  private void _eventShowDataLoadingCallBack(IEvent evt)
  {
    // The event data must be a bool, or the cast throws.
    bool bShow = (bool) evt.data;
    this.m_view.ShowLoading(bShow);
  }

  private void CloseView()
  {
    this.m_view.CloseFriendsPanel();
  }

  private void _refreshTabRedPoint()
  {
    // A disabled view skips the red-point refresh.
    if (!this.m_view.enabled)
      return;
    this.m_view.RefreshTabRedPoint();
  }

  private void _EventAddFriendsResponceCallBack()
  {
    this.m_view.RefreshAfterAddFriend();
  }

  private void _EventDeleteFrindMsg(IEvent evt)
  {
    string str = evt.data.ToString();
    this.m_friend_msg_model.DeleteMsgId(str);
    this.m_view.UpdateAfterDelFriendMsg(str);
  }

  private void _EventShowFriendsMsgListCallBack()
  {
    bool bShow = this.m_friend_msg_model.GetFriendMessagesCount() > 0;
    this.m_view.ShowdMsgListScrollRect(bShow);
    this.m_view.ShowNoMsg(!bShow);
  }

  private void _EventDeleteFrind(IEvent evt)
  {
    // The friend id arrives as event data whose string form must parse as an unsigned 64-bit
    // number, or Convert throws.
    ulong friendId = System.Convert.ToUInt64(evt.data.ToString());
    this.m_friend_model.DeleteFriend(friendId);
    this.m_view.UpdateAfterDelFriend(friendId);
  }

  private void _EventReturnQuestFriendListRespCallBack()
  {
    // The list response has arrived, so the countdown timer registered under this name is stopped.
    TimerManager.Instance.UnRegister("FriendRequestDataCountDown");
    // Exactly one of the list scroll rect and the no-friends placeholder is shown.
    bool bShow = this.m_friend_model.GetFriendsCount() > 0;
    this.m_view.ShowdListScrollRect(bShow);
    this.m_view.ShowNoFriends(!bShow);
  }
}
