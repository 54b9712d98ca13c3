/*
 * Opens the pay-gift pool view when the Button on the same GameObject is clicked; the handler is
 * attached in Start, so a GameObject without a Button gets no click behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Lobby;

public class PayGiftIconView : EventView
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }
    [Inject]
    public IDialogPoolManager m_manager { get; set; }


    protected override void Start()
    {
        base.Start();

        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(_onClickPayGiftBtn);
        }
    }

    private void _onClickPayGiftBtn()
    {
        m_manager.OpenView(PoolViewType.PayGift_View);
    }
}
