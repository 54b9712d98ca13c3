/*
 * Mediates the add-friend helper view: playAddFriend reads a remid and a friendid from the event
 * data and passes both to the view's add-friend animation.
 */
using strange.extensions.mediation.impl;
using ObdaVel.Lobby;
using strange.extensions.dispatcher.eventdispatcher.api;

public class AddFriendHelperMeditor : EventMediator
{
    [Inject]
    public AddFriendHelperView m_view { get; set; }

    public AddFriendHelperMeditor()
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
        _UpdateListener(true);
    }

    public override void OnRemove()
    {
        _UpdateListener(false);
    }

    private void _UpdateListener(bool toAdd)
    {
    }
    void playAddFriend(IEvent evt)
    {
        // The data must be an object array whose first two items are boxed ints; any other payload
        // throws when it is indexed or cast.
        object[] data = evt.data as object[];
        int remid = (int)data[0];
        int friendid = (int)data[1];
        m_view.PlayAddFriendAnim(remid, friendid);
    }
}
