/*
 * Command type for cancelling auto-stand-up at the next game; its Execute body is empty, so
 * running it changes nothing.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
namespace Gaple.Table.PopCommand
{
    public class Send_CancleAutoStandUpNextGame_Command : strange.extensions.command.impl.EventCommand
    {
        public Send_CancleAutoStandUpNextGame_Command() { }

        public override void Execute()
        {
        }
    }
}
