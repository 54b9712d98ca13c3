/*
 * Stores the entry state that the event carries in the gift store model.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Gaple;

namespace ObdaVel.Lobby
{
    public class SetEntryGiftStoreCommand : EventCommand
    {
        [Inject]
        public IGiftStoreModel m_gift_store_model { get; set; }

        public override void Execute()
        {
            if (evt.data == null)
            {
                TFDebugLog.Error("SetEntryGiftStoreCommand | Param is nil");
                return;
            }

            // Unboxing throws if the data is not an EntryGiftStoreStatus.
            EntryGiftStoreStatus evtData = (EntryGiftStoreStatus)evt.data;
            m_gift_store_model.SetGiftStoreEntry(evtData);
        }
    }
}
