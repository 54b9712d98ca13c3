/*
 * Opens the pooled sell popup for a gift and fills it from the gift in the event data. The view is
 * registered with the context and then brought in front of its siblings.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using Gaple;

namespace ObdaVel.Lobby
{
    public class Click_Sale_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IDialogPoolManager dialogManager { get; set; }

        public override void Execute()
        {
            // A payload that is not a GiftBaseInfo becomes null here and reaches Refresh as null.
            BagSystem.GiftBaseInfo giftInfo = evt.data as BagSystem.GiftBaseInfo;
            GameObject obj = dialogManager.OpenView(PoolViewType.Gift_Sale_Popup_View);
            m_context.AddView(obj.GetComponent<BagSystemSalePopupView>());
            obj.GetComponent<BagSystemSalePopupView>().Refresh(giftInfo);
            obj.transform.SetAsLastSibling();
        }
    }
}
