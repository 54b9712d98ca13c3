/*
 * Starts the first-pay award data request by calling the FirstPayService singleton.
 */
using strange.extensions.command.impl;
using ObdaVel.Main;
using ObdaVel.Pattern;

public class GetFirstPayRewardDataCommand : EventCommand
{
    [Inject]
    public IFirstPayModel model { get; set; }
    public override void Execute()
    {
        Singleton<FirstPayService>.Instance.RequestFirstPayAwardData();
    }
}
