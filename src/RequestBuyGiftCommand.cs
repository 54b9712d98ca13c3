/*
 * A command whose Execute does nothing when an event triggers it.
 */
using strange.extensions.command.impl;

public class RequestBuyGiftCommand : EventCommand
{
    public RequestBuyGiftCommand()
    {

    }

    public override void Execute()
    {
    }
}
