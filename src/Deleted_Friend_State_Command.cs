/*
 * Casts the event payload to bool and stores it as the delete state of the injected friends list
 * model.
 */
using strange.extensions.command.impl;
using Obdavel.Lobby;

public class Deleted_Friend_State_Command : EventCommand
{
    [Inject]
    public IFriendsListDataModel m_model { get; set; }
    public override void Execute()
    {
        bool isDeleted = (bool)evt.data;
        m_model.SetDeleteState(isDeleted);
    }
}
