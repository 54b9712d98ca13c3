/*
 * Handles a click on a table seat that should open the gift store. It turns the clicked position
 * into a seat id and then into a user id. Comparing that user id with your own id decides whether
 * the entry state is own-table or other-player. It stores the seat id in the gift store model and
 * dispatches the entry state. The store view is opened only after these are set.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;
using ObdaVel.Main;
using strange.extensions.context.api;
using ObdaVel.Payment;


namespace ObdaVel.Lobby
{
    public class PlayerOpenGiftStoreCommand : EventCommand
    {
        [Inject]
        public ITableModel m_tableModel { get; set; }

        [Inject]
        public IUserBaseInfoModel m_userModel { get; set; }

        [Inject]
        public IGiftStoreModel m_storeModel { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        public override void Execute()
        {
            // The event data is a boxed int position. It is mapped to a seat id first, and that
            // seat id is then mapped to a user id.
            int posId = (int)evt.data;
            int userId = m_tableModel.GetUserIdBySeatId(m_tableModel.GetSeatIdByPosId(posId));
            bool isMyself = m_userModel.GetUserId() == userId;
            if (isMyself)
            {
                // Both branches store the same seat id. Only the entry state differs.
                m_storeModel.SetSeatId(m_tableModel.GetSeatIdByPosId(posId));
                dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Table);
            }
            else
            {
                m_storeModel.SetSeatId(m_tableModel.GetSeatIdByPosId(posId));
                dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_OtherPlayer_Table);
            }
            dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }


    }
}
