using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.Main;
using ObdaVel.Public;

public class DiamondPlayingCardsCountCommand : EventCommand
{
    public DiamondPlayingCardsCountCommand()
    {
    }

    [Inject]
    public IDiamondWinnerMainModel m_diamondModel
    {
        get;
        set;
    }

    public override void Execute()
    {
        // This is a hard cast, so a payload that is not an object array throws here before the
        // null check is reached.
        object[] data = (object[])evt.data;
        // With fewer than three entries the command releases and stops. Otherwise slot 1 is
        // unboxed as Room_Type and slot 2 as long.
        if (null == data || data.Length < 3)
        {
            Release();
            return;
        }
        
        Room_Type roomType = (Room_Type)data[1];
        long amount = (long)data[2];
    }
}
