/*
 * Opens the pooled DiamondWinner panel through the injected dialog pool manager and ignores the
 * event payload.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;

using ObdaVel.Lobby;

public class Open_Diamond_Winner_Command : EventCommand
{
    public Open_Diamond_Winner_Command()
    {
    }

    [Inject]
    public IDialogPoolManager m_manager
    {
        get;
        set;
    }

    public override void Execute()
    {
        m_manager.OpenView(PoolViewType.DiamondWinner_View);
    }
}
