/*
 * Command whose only action is to have the table facade send the close-final-report request to the
 * server, with no input taken from the event.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Gaple.Table
{
    public class ApplyCloseFinalReportCommand : EventCommand
    {
        [Inject]
        public ITableService service { get; set; }
        [Inject]
        public ITableFacade facade { get; set; }
        [Inject]
        public ITableModel m_model { get; set; }

        public override void Execute()
        {
            facade.send_GG_CMD_APPLY_CLOSE_FINAL_REPORT();
        }
    }
}
