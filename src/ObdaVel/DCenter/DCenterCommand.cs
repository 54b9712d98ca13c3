/*
 * Opens the data-center connection and drives the two matchmaking requests, auto-match and
 * blind-match. OpenDCenterCommand closes any earlier session, parses the configured host into an
 * address and a port, and opens a new session. Each match command retains itself and registers its
 * listeners. It sends its request as soon as the service is ready, or later when
 * EVENT_DCENTER_OPEN or a retry event fires. The service's reply is parsed into an EnterTableState
 * code. That code is stored on the scene status only while the state is UNFINISHED, and then
 * ENTER_TABLE_DATA_CHANGE is dispatched. The command releases itself once the table init info is
 * complete.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;
using Gaple;
using GG_HallCmd;
using GG_HallMsg;
using ObdaVel.Http;
using ObdaVel.Network;
using ObdaVel.Main;
using ObdaVel.Table;
using ObdaVel.UI.CommonPopUp;
using ObdaVel.Public;

namespace ObdaVel.DCenter
{
    public class OpenDCenterCommand : EventCommand
    {
        public override void Execute()
        {
            // firstly close
            DCenterService.GetInstance().CloseSession();

            string hostStr = GlobalUserBaseInfo.GetInstance().GetDcHost();
            string ipStr = string.Empty;
            ushort port = 0;
            // ParseHost fills ipStr and port from hostStr. On failure the error is logged and no
            // session is opened, so the session closed above stays closed.
            bool bParseHostSucceed = NetworkUtils.ParseHost(hostStr, out ipStr, out port);
            if (!bParseHostSucceed)
            {
                TFDebugLog.Error("[", this.GetType().ToString(), "]: invalid hostStr: ", hostStr);
                return;
            }

            DCenterService.GetInstance().OpenSession(ipStr, port);
        }
    }

    /// <summary>
    /// Requests an auto-match room and turns the reply into the scene's enter-room state. It spans
    /// several events, so it stays retained from Execute until the table init info completes.
    /// </summary>
    public class DcAutoMatchRoomCommand : EventCommand
    {
        private IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();
        private IDCenterService DcService = DCenterService.GetInstance();

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns so the listeners below can
            // still fire; the matching Release is in _enterRoomComplete.
            Retain();
            DCenterModel.LastEnterMatchRoomType = EnterRoomType.AutoMatch;
            // Listeners are added before the first request so that, if the service is not ready
            // yet, EVENT_DCENTER_OPEN can still trigger the request later.
            updateListeners(true);

            _requestMatchRoom();
        }

        /// <summary>
        /// Sends only when the service is ready; otherwise it does nothing and waits to be called
        /// again by the open or retry event. Once it sends, the open listener is removed so a later
        /// reopen does not resend, while the retry listener stays.
        /// </summary>
        private void _requestMatchRoom()
        {
            if (DcService.IsReadyToUse)
            {
                dispatcher.RemoveListener(MainEvent.EVENT_DCENTER_OPEN, _requestMatchRoom);

                // Setting UNFINISHED before sending is what lets _onResponse accept the reply; in
                // any other state replies are ignored.
                _gSceneStatus.SetRequestEnterRoomState(EnterTableState.UNFINISHED);
                RequestWrapper.ApplyAutoMatchRoom();
            }
        }

        private void _onRetryMatchRoom(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            _requestMatchRoom();
        }

        /// <summary>
        /// Runs when table init info is complete. It removes every listener added in Execute and
        /// releases the retained command, which ends its life.
        /// </summary>
        private void _enterRoomComplete(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            updateListeners(false);
            Release();
        }

        /// <summary>
        /// Adds (true) or removes (false) all four listeners together, which keeps Execute and
        /// _enterRoomComplete symmetric. The response listener sits on the service's own
        /// dispatcher, not on the command's.
        /// </summary>
        private void updateListeners(bool bValue)
        {
            dispatcher.UpdateListener(bValue, TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE, _enterRoomComplete);

            dispatcher.UpdateListener(bValue, MainEvent.EVENT_DCENTER_OPEN, _requestMatchRoom);
            dispatcher.UpdateListener(bValue, TableCtrlEvent.EVENT_RETRY_MATCH_ROOM, _onRetryMatchRoom);

            DcService.dispatcher.UpdateListener(bValue, GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM, _onResponse);
        }
        
        /// <summary>
        /// Takes only the first reply per request. The state is overwritten with the parsed result,
        /// so further replies are ignored until _requestMatchRoom sets UNFINISHED again.
        /// </summary>
        private void _onResponse(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            if (_gSceneStatus.GetRequestEnterRoomState() == EnterTableState.UNFINISHED)
            {
                // The int is cast straight back to EnterTableState, so a nonzero server
                // ResponseResult is stored as a state value alongside the enum codes.
                int nApplyRoomType = _onApplyAutoMatchRoomResp(evt);
                _gSceneStatus.SetRequestEnterRoomState((EnterTableState)nApplyRoomType);
                dispatcher.Dispatch(MainEvent.ENTER_TABLE_DATA_CHANGE);
            }
        }

        /// <summary>
        /// Returns an int because a nonzero server result code is passed back as is. Checks run in
        /// order: message type, payload type, result code. After that, roomId and gameHost are
        /// stored, and any exception maps to PARSE_DC_EXCEPTION.
        /// </summary>
        private int _onApplyAutoMatchRoomResp(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            string strFuncName = "_onApplyAutoMatchRoomResp";
            try
            {
                GameMessage gamemsg = evt.data as GameMessage;
                if (null == gamemsg)
                {
                    TFDebugLog.Error("[", strFuncName, "]: rcv dcenter msg null");
                    return System.Convert.ToInt32(EnterTableState.PARSE_DC_INVALID_MSG);
                }

                GG_GetAutoMatchRoomResponse pb_response = gamemsg.Msg as GG_GetAutoMatchRoomResponse;
                if (null == pb_response)
                {
                    TFDebugLog.Error("[", strFuncName, "]: rcv dcenter response null");
                    return System.Convert.ToInt32(EnterTableState.PARSE_DC_INVALID_RESP);
                }

                // A failed result returns before any room field is read, so the last table id and
                // game host keep their previous values.
                if (0 != gamemsg.ResponseResult)
                {
                    TFDebugLog.Error("[", strFuncName, "]: failed .");
                    return gamemsg.ResponseResult;
                }

                int nMatchRoomId = pb_response.roomId;
                int nIsEscape = pb_response.isEscape;
                // gameHost arrives as a byte array and is decoded to text with the platform
                // default encoding.
                string strGameHost = System.Text.Encoding.Default.GetString(pb_response.gameHost);

                // Both values are stored globally, and SUCCESS is returned only after both have
                // been set.
                GlobalUserBaseInfo.GetInstance().SetLastTableId(nMatchRoomId);
                GlobalUserBaseInfo.GetInstance().SetLastGameHost(strGameHost);

                return System.Convert.ToInt32(EnterTableState.SUCCESS);
            }
            catch (System.Exception e)
            {
                TFDebugLog.Error("[", this.GetType(), "] : ", strFuncName, ": exception: ", (string.IsNullOrEmpty(e.Message) ? "null msg" : e.Message));
                return System.Convert.ToInt32(EnterTableState.PARSE_DC_EXCEPTION);
            }
        }
    }

    /// <summary>
    /// Follows the same flow as DcAutoMatchRoomCommand. It differs only in its request, which
    /// passes DCenterModel.LastTryMatchRoomBlind, and in the response command id it listens for.
    /// </summary>
    public class DcBlindMatchRoomCommand : EventCommand
    {
        private IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();
        private IDCenterService DcService = DCenterService.GetInstance();
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            Retain();
            // Records blind-match as the last way a match room was entered.
            DCenterModel.LastEnterMatchRoomType = EnterRoomType.BlindMatch;
            updateListeners(true);

            _requestMatchRoom();
        }

        private void _requestMatchRoom()
        {
            if (DcService.IsReadyToUse)
            {
                dispatcher.RemoveListener(MainEvent.EVENT_DCENTER_OPEN, _requestMatchRoom);
                _gSceneStatus.SetRequestEnterRoomState(EnterTableState.UNFINISHED);
                // The blind value is read at send time, so a retry or a delayed send uses whatever
                // LastTryMatchRoomBlind holds at that moment.
                RequestWrapper.ApplyBlindMatchRoom(DCenterModel.LastTryMatchRoomBlind);
            }
        }

        private void _onRetryMatchRoom(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            _requestMatchRoom();
        }

        private void _enterRoomComplete(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            updateListeners(false);
            Release();
        }

        private void updateListeners(bool bValue)
        {
            dispatcher.UpdateListener(bValue, TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE, _enterRoomComplete);

            dispatcher.UpdateListener(bValue, MainEvent.EVENT_DCENTER_OPEN, _requestMatchRoom);
            dispatcher.UpdateListener(bValue, TableCtrlEvent.EVENT_RETRY_MATCH_ROOM, _onRetryMatchRoom);

            // Listens for the blind-match reply id; the auto-match command listens for its own id,
            // so the two replies do not cross.
            DcService.dispatcher.UpdateListener(bValue, GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM, _onResponse);
        }
        
        private void _onResponse(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            if (_gSceneStatus.GetRequestEnterRoomState() == EnterTableState.UNFINISHED)
            {
                int nApplyRoomType = _onApplyBlindMatchRoomResp(evt);
                _gSceneStatus.SetRequestEnterRoomState((EnterTableState)nApplyRoomType);
                dispatcher.Dispatch(MainEvent.ENTER_TABLE_DATA_CHANGE);
            }
        }

        /// <summary>
        /// Maps the reply to a state code with the same checks and order as the auto-match parser.
        /// </summary>
        private int _onApplyBlindMatchRoomResp(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            string strFuncName = "_onApplyBlindMatchRoomResp";
            try
            {
                GameMessage gamemsg = evt.data as GameMessage;
                if (null == gamemsg)
                {
                    TFDebugLog.Error("[", strFuncName, "]: rcv dcenter msg null");
                    return System.Convert.ToInt32(EnterTableState.PARSE_DC_INVALID_MSG);
                }

                GG_GetBlindMatchRoomResponse pb_response = gamemsg.Msg as GG_GetBlindMatchRoomResponse;
                if (null == pb_response)
                {
                    TFDebugLog.Error("[", strFuncName, "]: rcv dcenter response null");
                    return System.Convert.ToInt32(EnterTableState.PARSE_DC_INVALID_RESP);
                }
                if (0 != gamemsg.ResponseResult)
                {
                    TFDebugLog.Error("[", strFuncName, " ]: failed .");
                    return gamemsg.ResponseResult;
                }

                int nMatchRoomId = pb_response.roomId;
                int nIsEscape = pb_response.isEscape;
                // UTF8编码规则存储字符串，C#需要转换一下才能获取真实内容
                string strGameHost = System.Text.Encoding.Default.GetString(pb_response.gameHost);

                GlobalUserBaseInfo.GetInstance().SetLastTableId(nMatchRoomId);
                GlobalUserBaseInfo.GetInstance().SetLastGameHost(strGameHost);

                return System.Convert.ToInt32(EnterTableState.SUCCESS);
            }
            catch (System.Exception e)
            {
                TFDebugLog.Error("[", this.GetType(), "] : ", strFuncName, " : exception: {2} ", (string.IsNullOrEmpty(e.Message) ? "null msg" : e.Message));   
                // The full exception is also logged here, in addition to the one-line message
                // above.
                TFDebugLog.Exception(e);
                return System.Convert.ToInt32(EnterTableState.PARSE_DC_EXCEPTION);
            }
        }
    }
}
