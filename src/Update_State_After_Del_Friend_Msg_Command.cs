/*
 * Converts the event payload to a string and dispatches it as EVENT_DELE_FRIEND_MSG_SUCESS on the
 * command's dispatcher.
 */
using strange.extensions.command.impl;
using ObdaVel.Main;

public class Update_State_After_Del_Friend_Msg_Command : EventCommand
{
    public override void Execute()
    {
        string msg_id = evt.data.ToString();
        dispatcher.Dispatch(FriendsSystemEvent.EVENT_DELE_FRIEND_MSG_SUCESS, msg_id);
    }
}
