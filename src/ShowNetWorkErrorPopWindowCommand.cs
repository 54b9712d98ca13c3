/*
 * Shows the network-disconnect dialog through the shared tips helper.
 */
using strange.extensions.command.impl;
using ObdaVel.Utils;

public class ShowNetWorkErrorPopWindowCommand : EventCommand
{
    public override void Execute()
    {
        NetworkErrorTipsHelper.Instance.ShowNetworkDisconnectDlg();
    }
}
