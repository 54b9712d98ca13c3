/*
 * Routes a first-pay button click by the model's button mode. Mode 0 dispatches JUMP_TO_SHOP and
 * mode 1 dispatches CLICK_GET_REWARD. Any other value, such as the 2 that FirstPayProxy sets after
 * a claim, dispatches nothing.
 */
using strange.extensions.command.impl;
using ObdaVel.Main;
public class ChooseCallbackByBtnType : EventCommand
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_dispatcher { get; set; }
    [Inject]
    public IFirstPayModel model { get; set; }

    public override void Execute()
    {
        if(model.GetBtn() == 0)
        {
            m_dispatcher.Dispatch(FirstPayEvent.JUMP_TO_SHOP);
        }
        else if (model.GetBtn() == 1)
        {
            m_dispatcher.Dispatch(FirstPayEvent.CLICK_GET_REWARD);
        }
        
    }
}
