/*
 * Command that, when run, asks the table facade to send the auto-stand-up request to the server,
 * and reads no event data.
 */
using ObdaVel;
using ObdaVel.DCenter;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
namespace Gaple.Table
{
    public class ApplyAutoStandupCommand : EventCommand
    {
        [Inject]
        public ITableFacade facade { get; set; }

        public override void Execute()
        {
            facade.send_GG_CMD_APPLY_AUTO_STANDUP();
        }
    }
}
