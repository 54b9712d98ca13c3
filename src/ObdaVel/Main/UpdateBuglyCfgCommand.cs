using strange.extensions.command.impl;

namespace ObdaVel.DebugMgr
{
    /// <summary>
    /// Tags crash reports with the logged-in user; the event data is the user id.
    /// </summary>
    public class UpdateBuglyCfgCommand : EventCommand
    {
        public override void Execute()
        {
            BuglyAgent.SetUserId(evt.data.ToString());
        }
    }
}
