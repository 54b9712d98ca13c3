/*
 * Refreshes the player info view when an add-friend success event arrives on the mediator's
 * dispatcher. The listener is added on registration and removed on removal.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Main;

public class RankPlayerInfoMediator : EventMediator
{
	[Inject]
	public RankPlayerInfoView m_view{ get; set;}
	
	public override void OnRegister(){
		base.OnRegister();
		
		updateListener(true);
	}
	
	public override void OnRemove(){
		base.OnRemove ();
		updateListener (false);
	}
	
	private void updateListener(bool toAdd)
	{
		dispatcher.UpdateListener(toAdd, FriendsSystemEvent.EVENT_ADD_FRIEND_SUCESS, _EventAddFriendsResponceCallBack);
	}
	
	private void _EventAddFriendsResponceCallBack()
	{
		m_view.RefreshAfterAddFriend ();
	}
}
