/*
 * Opens the CD-key dialog from the pool and adds its CDKeyView to the injected context so the
 * context can bind a mediator to it.
 */
using strange.extensions.command.impl;
using UnityEngine;
using ObdaVel.Lobby;
using ObdaVel.Main;

public class Open_CDKey_Command : EventCommand
{
	[Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
	public strange.extensions.context.api.IContext m_context { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    public override void Execute()
	{
        GameObject go = m_manager.OpenView(PoolViewType.CDKey_View);
        CDKeyView view = go.GetComponent<CDKeyView>();
        // The view is added after opening, so it is bound only once the dialog exists.
        m_context.AddView(view);
	}
}
