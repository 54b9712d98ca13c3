/*
 * Converts the event payload to a string and dispatches it as EVENT_DELE_FRIEND_SUCESS on the
 * command's dispatcher.
 */
using strange.extensions.command.impl;
using ObdaVel.Main;

public class Update_State_After_Del_Friend_Command : EventCommand
{
    public override void Execute()
    {
        string user_id = evt.data.ToString();
        dispatcher.Dispatch(FriendsSystemEvent.EVENT_DELE_FRIEND_SUCESS, user_id);
    }
}
