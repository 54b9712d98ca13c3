/*
 * Connects the table player-info dialog to the game models. It listens on the view's own
 * dispatcher for the dialog's open, close, prop, add-friend and cost-update events, and relays the
 * resulting requests onto the context dispatcher. It also listens there for gift-view refreshes.
 * Opening checks for cached profile data, shows a loading state when none is found, and registers
 * the view's RefreshView to receive the player's info.
 */
using strange.extensions.mediation.impl;
using Gaple.Table;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Public;
using ObdaVel;
using LitJson;
using ObdaVel.GameCfg;
using ObdaVel.Main;
using ObdaVel.BagSystem;
using ObdaVel.Personal;
public class TablePlayerInfoMediator : EventMediator
{
    [Inject]
    public TablePlayerInfoDlg m_view { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set;}

    [Inject]
    public IPlayerInfoMgr m_playerInfoModel{ get; set; }

    [Inject]
    public IUserGiftsModel m_gift_model { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        updateListener(true);

    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener(false);
    }

    /// <summary>
    /// One method adds or removes every listener, so registration and removal stay symmetric.
    /// </summary>
    private void updateListener(bool toAdd)
    {
        m_view.dispatcher.UpdateListener(toAdd, TablePlayerInfoDlgEvent.CMD_Prop_Btn_Callback, _useProp);
        m_view.dispatcher.UpdateListener(toAdd, TablePlayerInfoDlgEvent.CMD_Add_Friend_Btn_Callback, _addFriend);
        m_view.dispatcher.UpdateListener(toAdd, TablePlayerInfoDlgEvent.CMD_Open_View, _openView);
        m_view.dispatcher.UpdateListener(toAdd, TablePlayerInfoDlgEvent.CMD_Close_View, _closeView);  
        m_view.dispatcher.UpdateListener(toAdd,  TablePlayerInfoDlgEvent.Event_Update_Prop_Use_Chips, _UpdateUseChips);  

        dispatcher.UpdateListener(toAdd , GiftStoreEvent.Event_Refresh_My_Gift_View  , _updateShowUserGift );


    }

    private void _UpdateUseChips()
    {
        // The cost shown is the Bomb prop's price at the current room's blind.
        long blind = m_tableModel.GetRoomInfo().Blind;
        ulong cost = GameCfgMgr.GetInstance().GetPropCost(PropType.Bomb, blind);
        m_view.SetUsePropChips(cost);
    }

    private void _updateShowUserGift ()
    {
        GiftBaseInfo _using = m_gift_model.GetUsingGiftData();
        m_view.SetGiftImg( _using );
    }

    private void _requestData(int nUserId)
    {
        m_playerInfoModel.RegisterPlayerInfoMsgHandler(nUserId, m_view, m_view.RefreshView, true);
    }

    private void _openView(IEvent payload)
    {
        int nUserId = (int)payload.data;
        UserBaseInfo info = null;
        // A cache miss shows the loading indicator. The request is registered either way, and
        // RefreshView hides the indicator when it runs.
        if (!m_playerInfoModel.GetPlayerInfo(nUserId, ref info))
        {
            m_view.ShowDataLoading();
        }

        _requestData(nUserId);
        //打开界面时显示
        dispatcher.Dispatch(MyPostingTipsEvent.Show_Tips);
    }

    private void _closeView(IEvent payload)
    {
        //关闭界面时隐藏
        dispatcher.Dispatch(MyPostingTipsEvent.Hide_Tips);
    }
    private void _addFriend(IEvent evt)
    {
        // The dialog sends its cached user id boxed as uint, so it is unboxed as uint before
        // narrowing to int; unboxing it directly as int would throw.
        int userId = (int)((uint)evt.data);
        dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Request_Add_Friend, userId);
    }

    private void _useProp(IEvent evt)
    {
        dispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Request_User_Prop, evt.data);
    }

}
