/*
 * Stores the event payload, unboxed as a DiamondMainItemType, on the shared model.
 * Click_Reward_Item_Command later sends this type with exchange requests.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.Main;

public class SetDiamondWinnerItemTypeCommand : EventCommand
{
    public SetDiamondWinnerItemTypeCommand()
    {
    }

    [Inject]
    public IDiamondWinnerMainModel m_model
    {
        get;
        set;
    }

    public override void Execute()
    {
        m_model.m_itemType = (DiamondMainItemType)evt.data;
    }
}
