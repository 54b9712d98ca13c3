/*
 * Command whose Execute has an empty body, so running it only creates the command and injects
 * m_context.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;

public class Click_Reward_Record_Command : EventCommand
{
    public Click_Reward_Record_Command()
    {
    }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context
    {
        get;
        set;
    }

    public override void Execute()
    {
        
    }
}
