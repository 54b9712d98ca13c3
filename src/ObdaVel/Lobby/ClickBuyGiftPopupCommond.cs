/*
 * Opens the pooled gift popup for a chosen gift. The popup type comes from how the gift store was
 * entered, which is the entry state kept in the gift store model. The friend entry gives the
 * friend-send popup and the other-player table entry gives the player-send popup. The store and
 * own-table entries give the store-buy popup.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using Gaple;

namespace ObdaVel.Lobby
{
    public class ClickBuyGiftPopupCommond : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IGiftStoreModel m_storeModel { get;  set; }

        [Inject]
        public IDialogPoolManager dialogManager { get; set; }

        public override void Execute()
        {
            if (evt.data == null)
            {
                TFDebugLog.Error("ClickBuyGiftPopupCommond | Param is error");
                return;
            }

            BagSystem.GiftBaseInfo giftInfo = evt.data as BagSystem.GiftBaseInfo;
            // This default also covers any entry value not listed in the switch.
            GiftPopUpType popType = GiftPopUpType.Type_Store_Buy_Gift;

            EntryGiftStoreStatus entryType = m_storeModel.GetGiftStoreEntry();

            switch (entryType)
            {
                case EntryGiftStoreStatus.Entry_StoreSystem:
                    popType = GiftPopUpType.Type_Store_Buy_Gift;
                    break;
                case EntryGiftStoreStatus.Entry_FriendSystem:
                    popType = GiftPopUpType.Type_Friend_Send_Gift;
                    break;
                case EntryGiftStoreStatus.Entry_MySelf_Table:
                    popType = GiftPopUpType.Type_Store_Buy_Gift;
                    break;
                case EntryGiftStoreStatus.Entry_OtherPlayer_Table:
                    popType = GiftPopUpType.Type_Player_Send_Gift;
                    break;
            }

            GameObject obj = dialogManager.OpenView(PoolViewType.Gift_Popup_View);
            // The view is registered with the context before RefreshGiftInfo fills it.
            m_context.AddView(obj.GetComponent<BagSystemPopupView>());
            obj.GetComponent<BagSystemPopupView>().RefreshGiftInfo(popType, giftInfo);
            // Moves the popup last among its siblings so it draws above them.
            obj.transform.SetAsLastSibling(); 
        }
    }
}
