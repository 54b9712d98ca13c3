/*
 * Bridges the first-pay view and model through the context dispatcher. The view raises events to
 * open, close or claim, or to route a button press, and each handler either reads the model and
 * updates the view or forwards a command. Opening reads the reward data and the button state from
 * the model and draws both. Claiming first copies the shown images into the model and then
 * dispatches the confirm command. Listeners are added on register and removed on remove from the
 * same list.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Payment;

public class FirstPayMediator : EventMediator
{
    public FirstPayMediator()
    {
    }

    [Inject]
    public FirstPayView view { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_dispatcher { get; set; }

    [Inject]
    public IFirstPayModel m_model { get; set; }
    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        _updateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        _updateListener(false);
    }

    private void _updateListener(bool add)
    {
        // Called with true from OnRegister and with false from OnRemove, so each event added here
        // is also removed again.
        m_dispatcher.UpdateListener(add, FirstPayEvent.OPEN_FIRST_PAY_WINDOW, _openFirstPayWindow);
        m_dispatcher.UpdateListener(add, FirstPayEvent.ChooseTypeByBtn, _chooseDoThingsByBtnType);
        m_dispatcher.UpdateListener(add, FirstPayEvent.JUMP_TO_SHOP, _jumpToShop);
        m_dispatcher.UpdateListener(add, FirstPayEvent.CLOSE_FIRST_PAY_WINDOW, _closeFirstPayWindow);
        m_dispatcher.UpdateListener(add, FirstPayEvent.CLICK_GET_REWARD, _clickGetReward);
        m_dispatcher.UpdateListener(add, FirstPayEvent.SHOW_CHANGE_WINDOW_BTN, _showChangeWindowBtn);
    }

    private void _openFirstPayWindow()
    {
        var data = m_model.GetReward();
        // Without reward data nothing is drawn, and the buttons keep their current state.
        if (null == data)
        {
            return;
        }
        var btn = m_model.GetBtn();
        view.ChangeAward(data, btn);
        view.ChangeWindowButton(btn);
    }

    private void _chooseDoThingsByBtnType()
    {
        m_dispatcher.Dispatch(FirstPayEvent.CMD_CHOOSE_DO_BY_BTN_TYPE);
    }

    private void _jumpToShop()
    {
        // The first-pay view is closed before the gift store entry is set and the store is opened.
        m_manager.CloseView(PoolViewType.FirstPay_View);
        m_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_StoreSystem);
        m_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
    }

    private void _closeFirstPayWindow()
    {
        view.CloseFirstPayWindow();
    }

    private void _clickGetReward()
    {
        // The images are captured before the confirm command goes out, while the window still
        // shows the rewards.
        view.setImage();
        dispatcher.Dispatch(FirstPayEvent.CMD_CONFIRM_GET_FIRST_PAY_AWARD);
    }

    private void _showChangeWindowBtn()
    {
        view.ChangeWindowButton(m_model.GetBtn());
    }
};
