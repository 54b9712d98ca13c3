/*
 * Opens the gift store from a player-info screen. A click reads where the user-gifts screen was
 * entered from and closes that view. It also tells the store which entry status to record. The
 * store view is always opened after that.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Lobby;

public class GiftStoreButtonView : strange.extensions.mediation.impl.EventView
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher g_dispatcher { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IUserGiftsModel m_UserGiftsModel { get; set; }

    public GiftStoreButtonView() 
    {
    }
    protected override void Start()
    {
        base.Start();
    }
    //Click Gift Store
    public void OnClickGiftStore()
    {
        // Entry_PersonalCenter maps to Entry_MySelf_Lobby, and Entry_MySelf_Table keeps its name.
        // Any other entry status closes nothing and records no entry, but the store still opens.
        switch (m_UserGiftsModel.GetUserGiftsEntry())
        {
            case EntryUserGiftsStatus.Entry_PersonalCenter:
                {
                    m_manager.CloseView(PoolViewType.Personal_View);
                    g_dispatcher.Dispatch(ObdaVel.Main.GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Lobby);
                }
                break;
            case EntryUserGiftsStatus.Entry_MySelf_Table:
                {
                    m_manager.CloseView(PoolViewType.PlayerInfo_Self_View);
                    g_dispatcher.Dispatch(ObdaVel.Main.GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Table);
                }
                break;
        }
        // Dispatched after the entry status, so the entry is already recorded when the store
        // opens.
        g_dispatcher.Dispatch(ObdaVel.Payment.StoreEvent.CMD_Open_Store_View_Event);
    }
}
