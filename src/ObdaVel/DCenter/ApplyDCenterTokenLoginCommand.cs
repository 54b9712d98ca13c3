/*
 * Asks the data-center session to log in with the user's token, but only after a token has been
 * received, and only while the session is connected and has not yet accepted a token.
 */
using strange.extensions.command.impl;

using ObdaVel.Http;
using ObdaVel.Public;

namespace ObdaVel.DCenter
{
    public class ApplyDCenterTokenLoginCommand : EventCommand
    {
        private IDCenterService DcService = DCenterService.GetInstance();
        private IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();

        public override void Execute()
        {
            if (!GlobalUserBaseInfo.GetInstance().IsTokenRecved())
            {
                return;
            }

            if (!DcService.IsTokenAccepted && DcService.IsSessionConnected)
            {
                RequestWrapper.ApplySendUserTokenLoginDcenter();
            }
        }
    }
}
