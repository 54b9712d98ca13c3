/*
 * Opens the player info dialog for a tapped seat. It maps the position id to a seat and then to a
 * user id, and it picks the self view or the other-player view depending on whether that user is
 * the local one.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;


using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Public;
using ObdaVel.Lobby;
using ObdaVel.Main;
using Gaple;
using Gaple.Table;
using DG.Tweening;

public class ShowPlayerInfoDlgCommand : EventCommand
{
    public ShowPlayerInfoDlgCommand()
    {

    }

    [Inject]
    public IPlayerInfoMgr m_playerInfoModel { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set; }

    [Inject]
    public IUserBaseInfoModel m_userModel { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IGiftStoreModel m_gift_store_model { get; set; }

    public override void Execute()
    {
        //区分是自己还是他人
        int posId = (int)evt.data;
        int userId = m_tableModel.GetUserIdBySeatId(m_tableModel.GetSeatIdByPosId(posId));
        bool bIsMyself = (m_userModel.GetUserId() == userId);
        GameObject gameObjDlg = null;
        if (bIsMyself)
        {
            // For the local user, the gift store is told the table entry point before the self
            // view opens.
            this.dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_User_Gifts, EntryUserGiftsStatus.Entry_MySelf_Table);
            gameObjDlg = m_manager.OpenView(PoolViewType.PlayerInfo_Self_View);
        }
        else
        {
            gameObjDlg = m_manager.OpenView(PoolViewType.PlayerInfo_Other_View);
        }

        // The dialog is filled only when the opened object carries a TablePlayerInfoDlg component.
        TablePlayerInfoDlg playerInfoDlg = gameObjDlg.GetComponent<TablePlayerInfoDlg>();
        if (playerInfoDlg != null)
            playerInfoDlg.ShowPlayerInfo(userId);
    }
}
