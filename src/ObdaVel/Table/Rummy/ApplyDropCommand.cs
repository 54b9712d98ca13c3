/*
 * Command that sends the drop request through the table facade; any exception from the send is
 * logged and not rethrown, so nothing propagates to the dispatcher.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;

namespace ObdaVel.Table.Rummy
{
    public class ApplyDropCommand : EventCommand
    {
        public ApplyDropCommand()
        {
        }

        [Inject]
        public Gaple.Table.ITableFacade m_facade { get; set; }

        public override void Execute()
        {
            try
            {
                m_facade.SendApplyDrop();
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
    }
}
