/*
 * Strange mediator that keeps RoomListView in step with lobby events. On registration it
 * subscribes its handlers and pushes the store's maximum discount and the configured room titles
 * and rooms into the view. It then forwards per-level player counts, broadcast after a room list
 * response, to the view. Chip changes reach it both as user-info updates on the local dispatcher
 * and as chip-change commands on the cross-context dispatcher, and both refresh the chip label.
 * OnRemove unsubscribes the same set of handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using Gaple;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using ObdaVel.Main;
using ObdaVel.Public;
using DGp = ObdaVel.DCenter;
using GG = GG_HallCmd.GG_EnumHallCmd;
using ObdaVel.UI;
using ObdaVel.Payment;
using ObdaVel.GameCfg;
using ObdaVel.Personal;

public class RoomListMediator : EventMediator
{
    public RoomListMediator() : base ()
    {
    }

    [Inject]
    public RoomListView m_view { get; set; }

    [Inject]
    public IPaymentModel m_storeModel { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        // Listeners are added before the first refresh.
        updateListener(true);

        _RefreshStoreDiscount();
        _RefreshRoomCfg();
    }

    public override void OnRemove()
    {
        base.OnRemove();
        updateListener(false);
    }

    /// <summary>
    /// One method with an add-or-remove flag keeps both sets of calls identical, so OnRemove
    /// removes exactly what OnRegister added.
    /// </summary>
    private void updateListener(bool toAdd)
    {
        dispatcher.UpdateListener(toAdd, ObdaVel.Main.RoomListEvent.EVENT_SHOW_ROOM_LIST, _EventShowRoomListCallBack);

        dispatcher.UpdateListener(toAdd, ObdaVel.GameEvent.EVENT_ROOMLIST_PLAYER_COUNT_UPDATED, _updateRoomPlayerCount);
        // This handler takes no event argument and is registered as a parameterless callback.
        dispatcher.UpdateListener(toAdd, ObdaVel.Payment.StoreEvent.CMD_Rrfresh_Goods_View_Event, _RefreshStoreDiscount);

        dispatcher.UpdateListener(toAdd, ObdaVel.Main.PersonalCenterEvent.EVENT_USER_INFO_UPDATED, _EventUpdateUserInfo);
        // Chip changes arrive on the cross-context dispatcher, not the mediator's own dispatcher.
        m_crossDispatcher.UpdateListener(toAdd, GG_HallCmd.GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, _OnPlayerChipsChanged);
    }
  
    private void _EventUpdateUserInfo(IEvent evt)
    {
        // A payload that is not a UserBaseInfo is logged and the label stays as it was.
        UserBaseInfo loginInfo = (evt != null && evt.data != null) ? (evt.data as UserBaseInfo) : null;
        if (null == loginInfo){
            TFDebugLog.Error("_EventUpdateUserInfo:invalid user info");
            return;
        }

        string str = FormatUtility.GetFormatOmitChipsNum(loginInfo.userTotalChips, true, 2);
        m_view.UpdatePlayerChips(str);
    }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set;}

    private void _OnPlayerChipsChanged (IEvent evt)
    {
        // The payload is turned to a string and parsed as ulong. Null data or non-numeric text
        // throws here, with no catch.
        string chipCount = FormatUtility.GetFormatOmitChipsNum (Convert.ToUInt64 (evt.data.ToString ()), true, 2);
        m_view.UpdatePlayerChips (chipCount);
    }

    public void _EventShowRoomListCallBack(IEvent evt)
    {
        try
        {
            // Expects an object[] with group titles at index 0 and room config at index 1. A
            // payload that is not an array leaves objList null, and the indexing then throws and
            // is logged.
            object[] objList = evt.data as object[];
            Dictionary<RoomLevel, string> dicGroupName = objList[0] as Dictionary<RoomLevel, string>;
            Dictionary<RoomLevel, List<RoomCfgData>> dicLevelRoomData = objList[1] as Dictionary<RoomLevel, List<RoomCfgData>>;
        }
        catch (Exception ex)
        {
            TFDebugLog.Error("[" + this.GetType() +"] : " + "_EventShowRoomListCallBack" +"err. exception:" + ex.Message);
        }
    }

    public void _RefreshRoomCfg()
    {
        Dictionary<RoomLevel, string> dicLevelTitle = GameCfgMgr.GetInstance().GetRoomLevelTitle();
        Dictionary<RoomLevel, List<RoomCfgData>> dicRoomCfgInfo = GameCfgMgr.GetInstance().GetRoomCfgInfo();
        m_view.UpdateRoomList(dicLevelTitle, dicRoomCfgInfo);
    }
    
    public void _updateRoomPlayerCount(IEvent evt)
    {
        try
        {
            // A payload of another type becomes null and is passed to the view as null, because
            // the catch only covers thrown exceptions.
            Dictionary<RoomLevel, List<int>> dic = evt.data as Dictionary<RoomLevel, List<int>>;

            m_view.UpdatePlayerCount(dic);
        }
        catch (Exception e)
        {
            TFDebugLog.Error("[" + this.GetType() + "] :" + "_updateRoomPlayerCount" + "err. exception: " + e.Message);
        }
    }

    private void _RefreshStoreDiscount()
    {
        // The view gets -1 when no store model is injected.
        int maxDiscount = -1;
        if (m_storeModel != null)
        {
            maxDiscount = m_storeModel.GetMaxDiscount();
        }
        m_view.RefreshStoreDiscount(maxDiscount);
    }
}
