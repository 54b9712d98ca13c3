/*
 * Sends lobby room requests to the data center service and handles the replies. Each command calls
 * Retain, subscribes to the matching response command and sends the request. When the response
 * arrives, the handler unsubscribes, processes it and releases the command. The room list reply is
 * flattened into a small-blind to player-count map, stored on the injected room model, regrouped
 * per level by the model and broadcast. The search reply is forwarded as it is.
 */
using System.Collections.Generic;
using System;
using GA = GG_HallMsg;
using GG = GG_HallCmd.GG_EnumHallCmd;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.GameCfg;
using ObdaVel.Network;
using ObdaVel.DCenter;
using DGp = ObdaVel.DCenter;
using Gaple;
using ObdaVel.Payment;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


namespace ObdaVel.Lobby.Room
{
    //send the DCenterMsg
    public class ApplyRoomListCommand : EventCommand
    {
        [Inject]
        public IRoomModel _RoomModel { get; set; }

        /// <summary>
        /// These are taken from singletons when the command is constructed, not injected.
        /// </summary>
        IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();
        IDCenterService DcService = DCenterService.GetInstance();

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns, until Release is called in the
            // response handler.
            Retain();
            DcService.dispatcher.AddListener(GG.GG_CMD_GET_ROOM_LIST, _onResponse);
            RequestWrapper.ApplyRoomList();
        }

        void _onResponse(IEvent evt)
        {
            // The listener is removed before processing, so the command handles exactly one
            // response and later replies of this type don't reach a released command.
            DcService.dispatcher.RemoveListener(GG.GG_CMD_GET_ROOM_LIST, _onResponse);

            // Release runs whatever code comes back, because every exception is caught inside the
            // handler.
            int result = _onApplyRoomListResp(evt);
            Release();
        }
        //@Return Success- 0/failed-err_code
        int _onApplyRoomListResp(IEvent evt)
        {
            string str = "_onApplyRoomListResp";
            try
            {
                GameMessage rgMsg = (evt.data as GameMessage);
                if (null == rgMsg)
                {
                    TFDebugLog.Error("[" + str + "]: rcv dcenter msg null");
                    return -1;
                }

                if (rgMsg.ResponseResult != 0)
                {
                    //maybe the user ticket is invalid
                    return -2;
                }
                //have got the responsed game message
                GA.GG_GetRoomListResponse rsp = (rgMsg.Msg as GA.GG_GetRoomListResponse);
                if (null == rsp)
                {
                    TFDebugLog.Error("[" + str + "]: rcv dcenter response null");
                    return -3;
                }

                Dictionary<long, int> tadata = new Dictionary<long, int>();
                foreach (GA.GG_TypeRoomList subrsp in rsp.roomList)
                {
                    foreach (GA.GG_RoomInfo item in subrsp.blindRooms)
                    {
                        // Dictionary.Add throws on a small blind that repeats across groups. That
                        // exception is caught as -4 before the model is assigned, so the model
                        // keeps its old counts.
                        tadata.Add(item.smallBlind, item.playingCount);
                    }
                }
                // The map is replaced whole, so a blind missing from this reply shows 0 in the
                // per-level lists.
                _RoomModel.RoomPlayerCount = tadata;
                Dictionary<RoomLevel, List<int>> dic = _RoomModel.GetPlayerCountSortedByLevel();
                dispatcher.Dispatch(GameEvent.EVENT_ROOMLIST_PLAYER_COUNT_UPDATED, dic);
                return 0;
            }
            catch (System.Exception e)
            {
                TFDebugLog.Error("[" + this.GetType() + "] :" + str + ":" + "exception: " + (string.IsNullOrEmpty(e.Message) ? "null msg" : e.Message));
                return -4;
            }
        }
    }

    //send the DCenterMsg
    public class ApplySearchRoomCommand : EventCommand
    {
        [Inject]
        public IRoomModel _RoomModel { get; set; }

        IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();
        IDCenterService DcService = DCenterService.GetInstance();

        public override void Execute()
        {
            // The payload must be a boxed int. Any other type throws here, before Retain, so no
            // listener is left behind.
            int Blind = (int)evt.data;
            Retain();
            DcService.dispatcher.AddListener(GG.GG_CMD_SEARCH_ROOM, _onResponse);
            RequestWrapper.ApplySearchRoom(Blind);
        }

        void _onResponse(IEvent evt)
        {
            DcService.dispatcher.RemoveListener(GG.GG_CMD_SEARCH_ROOM, _onResponse);

            int result = _onApplySearchRoomResp(evt);
            Release();
        }
        //@Return Success- 0/failed-err_code
        int _onApplySearchRoomResp(IEvent evt)
        {
            string str = "_onApplySearchRoomResp";
            try
            {
                GameMessage rgMsg = (evt.data as GameMessage);
                if (null == rgMsg)
                {
                    TFDebugLog.Error("[" + str + "]: rcv dcenter msg null");
                    return -1;
                }
                
                if (rgMsg.ResponseResult != 0)
                {
                    //maybe the user ticket is invalid
                    return -2;
                }
                //have got the responsed game message
                GA.GG_SearchRoomResponse rsp = (rgMsg.Msg as GA.GG_SearchRoomResponse);
                if (null == rsp)
                {
                    TFDebugLog.Error("[" + str + "]: rcv dcenter response null");
                    return -1;
                }

                dispatcher.Dispatch(GameEvent.EVENT_SEARCH_ROOM_RESP, rsp);

                return 0;
            }
            catch (System.Exception e)
            {
                TFDebugLog.Error("[" + this.GetType() + "] :" + str + ": " + "exception: " + (string.IsNullOrEmpty(e.Message) ? "null msg" : e.Message));
                return -3;
            }
        }
    }
}
