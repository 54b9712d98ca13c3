/*
 * Asks the data center for a different match room with the same blind and room type, then on the
 * reply moves to the returned room or, on failure, returns to the lobby or just hides the loading
 * view. The command retains itself until the reply arrives; the one-shot response handler clears
 * the wait flag, requests an upgrade check, clears chat, re-enables the seat highlight tips and
 * releases the command.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;
using System.Text;
using GG_HallCmd;
using GG_HallMsg;
using ObdaVel.Network;
using ObdaVel.DCenter;
using ObdaVel.UI;
using ObdaVel.Main;

namespace ObdaVel.Table.Rummy
{
    public class ApplyChangeRoomCommand : EventCommand
    {
        IDCenterRequestWrapper RequestWrapper = DCenterRequestWrapper.GetInstance();
        private IDCenterService DcService = DCenterService.GetInstance();

        public ApplyChangeRoomCommand()
        {
        }

        [Inject]
        public Gaple.Table.ITableModel tableModel { get; set; }
        [Inject]
        public IChatModel m_chatModel { get; set; }

        [Inject]
        public Gaple.Table.ITableFacade tableFacade { get; set; }

        [Inject]
        public Gaple.Table.ITableState tableState { get; set; }

        public override void Execute()
        {
            long blindLow = tableModel.GetRoomInfo().Blind;
            int roomType = tableModel.GetRoomInfo().Id; // 房间类型

            // Retain keeps the command alive after Execute returns so _onResponse can still run;
            // the matching Release is at the end of that handler.
            Retain();
            DcService.dispatcher.AddListener(GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM, _onResponse);
            // A loading view with a limit of 15.0 is shown only if none is already showing.
            if (!LoadingHelper.Instance.IsLoading)
            {
                LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true, null, null, 15.0f);
            }
            RequestWrapper.ApplyChangeRoom(blindLow, roomType);
        }

        void _onResponse(IEvent evt)
        {
            // Removing the listener first makes the handler run once per request.
            DcService.dispatcher.RemoveListener(GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM, _onResponse);
            tableState.IsWaitChangeRoom = false;
            dispatcher.Dispatch(MainEvent.CMD_CHECK_UPGRADE);
            int error = _onApplyChangeMatchRoom(evt);
            // Loading is hidden only for a non-zero result; on success it is left as it is.
            if (error != 0)
            {
                LoadingHelper.Instance.HideLoading(true);
            }
            m_chatModel.Clear();
            tableModel.SetShowSeatHilightTips(true);
            Release();
        }

        /// <summary>
        /// Returns 0 after dispatching CMD_GO_TO_TABLE with the new room id and host, -1 for no
        /// message, -2 for a non-zero server result after sending the player back to the lobby, -3
        /// for an unexpected message type and -4 for any exception.
        /// </summary>
        private int _onApplyChangeMatchRoom(IEvent evt)
        {
            string funcName = "_onApplyChangeMatchRoom";
            try
            {
                GameMessage msg = evt.data as GameMessage;
                if (msg == null)
                {
                    TFDebugLog.Error("[", funcName, "]: rcv dcenter msg null");
                    return -1;
                }

                if (msg.ResponseResult != 0)
                {
                    dispatcher.Dispatch(TableCtrlEvent.CMD_GO_BACK_TO_LOBBY);
                    return -2;
                }

                GG_GetChangeMatchRoomResponse response = msg.Msg as GG_GetChangeMatchRoomResponse;
                if (response == null)
                {
                    TFDebugLog.Error("[", funcName, "]: ", "rcv dcenter response null");
                    return -3;
                }
                int toRoomId = response.roomId;

                // The host arrives as bytes and is decoded with the platform default encoding.
                string toGameServerHost = Encoding.Default.GetString(response.gameHost);
                object[] data = { toRoomId, toGameServerHost };
                dispatcher.Dispatch(MainEvent.CMD_GO_TO_TABLE, data);

                return 0;
            }
            catch (Exception e)
            {
                TFDebugLog.Error("[", GetType(), "] :", funcName, ": ", "exception: ", string.IsNullOrEmpty(e.Message) ? "null msg" : e.Message);
                return -4;
            }
        }
    }
}
