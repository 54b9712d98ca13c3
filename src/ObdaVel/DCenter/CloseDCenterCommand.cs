/*
 * Closes the shared data-center service session each time this command executes.
 */
using strange.extensions.command.impl;
using ObdaVel.Network;
using ObdaVel.Http;

namespace ObdaVel.DCenter
{
    public class CloseDCenterCommand : EventCommand
    {
        public override void Execute()
        {
            DCenterService.GetInstance().CloseSession();
        }
    }
}
