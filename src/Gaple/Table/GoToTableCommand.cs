/*
 * Reconnects the client to a table's game server. The room id and host string come either from
 * event data or, when there is no event or no data, from the room info already held in the table
 * model. Event data is an object array holding the id and then the host. The host string is split
 * into host and port. On success the model's room info is updated and announced, a loading overlay
 * is shown if none is up, and the table service session is closed and reopened against the new
 * address.
 */
using strange.extensions.command.impl;

using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.Network;

namespace Gaple.Table
{
    /// <summary>
    /// 命令：前往桌子
    /// </summary>
    public class GoToTableCommand : EventCommand
    {
        [global::Inject]
        public ITableModel _Model { get; set; }

        [global::Inject]
        public ITableService _Service { get; set; }

        [global::Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            int roomId = 0;
            string hostStr = string.Empty;
            if (null == evt || null == evt.data)
            {
                RoomInfo room = _Model.GetRoomInfo();
                if (null == room)
                {
                    TFDebugLog.Error("[", GetType(), "]: ", " reconnect to server failed. room info is null");
                    return;
                }
                roomId = room.Id;
                hostStr = room.GameHost;
            }
            else
            {
                object[] datas = evt.data as object[];
                // With fewer than two items, roomId stays 0 and hostStr stays empty, and those
                // values still go on to ParseHost.
                if (datas.Length >= 2)
                {
                    roomId = (int)datas[0];
                    hostStr = (string)datas[1];
                }
            }

            string host = string.Empty;
            ushort port = 0;
            bool isSucc = NetworkUtils.ParseHost(hostStr,out host,out port);
            if (false == isSucc)
            {
                TFDebugLog.Error("[", GetType(), "]: ", "invalid hostStr: ", hostStr);
                // The failure is recorded only while table entry hasn't finished initializing: it
                // is stored as FAILED_INVALID_HOST and CMD_ENTER_TABLE_INIT_INFO_COMPLETE is
                // dispatched. After initialization the bad host is only logged.
                if (false == _gSceneStatus.IsEnterTableInitCompleted)
                {
                    _gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.FAILED_INVALID_HOST;
                    dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
                }
                return;
            }

            // The model's room info is changed in place and written back, so later GetRoomInfo
            // calls see the new id and host.
            RoomInfo roomNew = _Model.GetRoomInfo();
            roomNew.Id = roomId;
            roomNew.GameHost = hostStr;
            _Model.SetRoomInfo(roomNew);

            dispatcher.Dispatch("Play_Update_Room_Info", _Model.GetRoomInfo());

            if (false == ObdaVel.UI.LoadingHelper.Instance.IsLoading)
            {
                ObdaVel.UI.LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true, null, null, 15f);
            }

            // The old session is closed before the new one is opened on the parsed host and port.
            _Service.CloseSession();
            _Service.OpenSession(host, port);
        }
    }
}
