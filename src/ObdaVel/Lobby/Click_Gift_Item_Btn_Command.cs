/*
 * Opens the pooled gift popup like ClickBuyGiftPopupCommond does. The caller passes the popup type
 * directly instead of having it chosen from the store entry state.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using Gaple;

namespace ObdaVel.Lobby
{
    public class Click_Gift_Item_Btn_Command : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IDialogPoolManager dialogManager { get; set; }

        public override void Execute()
        {
            // Expected payload: object[] { GiftPopUpType, GiftBaseInfo }. The direct cast throws
            // if the data is some other type.
            object[] arrData = (object[])evt.data;
            if(arrData.Length < 2)
            {
                TFDebugLog.Error("ClickBuyGiftPopupCommond | send param error ");
                return;
            }

            GiftPopUpType popType = (GiftPopUpType)arrData[0];
            // "as" gives null when the element is not a GiftBaseInfo, and that null is passed on
            // to the popup.
            BagSystem.GiftBaseInfo giftInfo = arrData[1] as BagSystem.GiftBaseInfo;

            GameObject obj = dialogManager.OpenView(PoolViewType.Gift_Popup_View);
            m_context.AddView(obj.GetComponent<BagSystemPopupView>());
            obj.GetComponent<BagSystemPopupView>().RefreshGiftInfo(popType, giftInfo);
            obj.transform.SetAsLastSibling();
        }
    }
}
