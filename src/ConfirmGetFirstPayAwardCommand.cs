/*
 * Forwards the award-claim confirmation to the FirstPayService singleton; the command holds no
 * state.
 */
using strange.extensions.command.impl;
using ObdaVel.Pattern;
using ObdaVel.Main;
public class ConfirmGetFirstPayAwardCommand : EventCommand
{
    public override void Execute()
    {
        Singleton<FirstPayService>.Instance.ConfirmGetFirstPayAward();
    }
}
