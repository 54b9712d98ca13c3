/*
 * Stores the entry state that the event carries in the user gifts model.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Gaple;

namespace ObdaVel.Lobby
{
    public class SetEntryUserGiftsCommand : EventCommand
    {
        [Inject]
        public IUserGiftsModel m_UserGiftsModel { get; set; }

        public override void Execute()
        {
            if (evt.data == null)
            {
                TFDebugLog.Error("SetEntryGiftStoreCommand | Param is nil");
                return;
            }
            // Unboxing throws if the data is not an EntryUserGiftsStatus.
            EntryUserGiftsStatus evtData = (EntryUserGiftsStatus)evt.data;
            m_UserGiftsModel.SetUserGiftsEntry(evtData);
        }
    }
}
