/*
 * A Strange IoC command run after a first payment. It sets the first-pay model to the
 * OPENED_CHANGE state with button mode 1, raises the button-switch and change-window events on the
 * context dispatcher, then asks store views on the cross-context dispatcher to refresh.
 */
using strange.extensions.command.impl;
using ObdaVel.Main;
using ObdaVel.Payment;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;

public class AfterFirstPayCommand : EventCommand
{
    [Inject]
    public IFirstPayModel model { get; set; }
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_dispathcer { get; set; }
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossdispathcer { get; set; }
    public override void Execute()
    {
        model.SetSwitchValue(FirstPaySwitch.OPENED_CHANGE);
        // ChooseCallbackByBtnType maps mode 1 to CLICK_GET_REWARD, so the button now claims the
        // reward.
        model.SetBtn(1);
        m_dispathcer.Dispatch(FirstPayEvent.EVENT_SWITCH_FIRST_PAY_BUTTON);
        m_dispathcer.Dispatch(FirstPayEvent.SHOW_CHANGE_WINDOW_BTN);
        m_crossdispathcer.Dispatch(StoreEvent.CMD_Rrfresh_Goods_View_Event);
    }
}
