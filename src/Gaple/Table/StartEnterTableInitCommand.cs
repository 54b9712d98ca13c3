/*
 * Drives entry into a table: it resets the scene status to not-completed and success, shows a
 * loading view, starts a timeout timer and a network-check timer, and subscribes to the
 * init-complete event. Entering is requested by dispatching CMD_ENTER_GAME at once, and again when
 * pending room data changes or the table resources finish loading; each of those is listened for
 * only if it is not yet ready. A timeout or a lost network ends entry by setting a failure code
 * and dispatching the same init-complete event, whose handler removes every listener and both
 * timers, so readers tell success from failure by LastEnterRoomFailedCode.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using ObdaVel.LoadRes;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Lobby;
using ObdaVel.UI;

namespace Gaple.Table
{
    /// <summary>
    /// 启动牌桌时候发送的命令
    /// </summary>
    public class StartEnterTableInitCommand : EventCommand
    {
        public StartEnterTableInitCommand() { }

        static string Enter_Table_Timeout_Timer = "Enter_Table_Timeout_Timer";
        static string Enter_Table_Check_Network_Disconnect_Timer = "Enter_Table_Check_Network_Disconnect_Timer";

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext oContext { set; get; }

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            // Both fields are reset first because the timer callbacks and the completion handler
            // read them; a stale true here would make both timers skip failure reporting.
            _gSceneStatus.IsEnterTableInitCompleted = false;
            _gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.SUCCESS;
            NetworkStateModel.DcMatchRoomCompleted();

            LoadingHelper.Instance.ShowNormalLoadingWithBg(string.Empty, true, null, null, NetworkStateModel.TABLE_ENTER_TIMEOUT_SECONDS * 2);

            _startEnterTimer();

            // The subscription comes before CMD_ENTER_GAME is dispatched below, so a completion
            // raised during that dispatch still reaches the cleanup handler.
            dispatcher.AddListener(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE, _onEnterTableInitComplete);

            EnterTableState requestEnterRoomState = _gSceneStatus.GetRequestEnterRoomState();
            if (requestEnterRoomState == EnterTableState.UNFINISHED)
            {
                dispatcher.AddListener(MainEvent.ENTER_TABLE_DATA_CHANGE, _enterTableDataChangeCallBack);
            }

            if (!LoadResourceMgr.Instance.IsTableResLoaded)
            {
                dispatcher.AddListener(MainEvent.CMD_TABLE_RES_ASYNC_LOAD_COMPLETE, _tableResLoadComplete);
            }

            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_GAME);
            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_START_TABLE_PANEL_MANAGER);
        }

        private void _startEnterTimer()
        {
            // Each timer is registered under its fixed name so that _stopEnterTimer can remove it
            // by that name.
            TimerManager.Instance.Register(Enter_Table_Timeout_Timer, 1, NetworkStateModel.TABLE_ENTER_TIMEOUT_SECONDS, null, _onEnterTableTimeout);
            TimerManager.Instance.Register(Enter_Table_Check_Network_Disconnect_Timer, 1, NetworkStateModel.TABLE_ENTER_CHECK_NETWORK_SECONDS, null, _onCheckNetwork);
        }

        private void _stopEnterTimer()
        {
            TimerManager.Instance.UnRegister(Enter_Table_Timeout_Timer);
            TimerManager.Instance.UnRegister(Enter_Table_Check_Network_Disconnect_Timer);
        }

        private void _onEnterTableTimeout()
        {
            // The completed flag keeps a timeout from being reported after entry has already
            // succeeded.
            if (!_gSceneStatus.IsEnterTableInitCompleted)
            {
                _gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.FAILED_TIMEOUT;
                dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
            }
        }

        private void _onCheckNetwork()
        {
            // Only an unreachable network before completion is reported; otherwise nothing happens
            // on this tick.
            if (Application.internetReachability == NetworkReachability.NotReachable && !_gSceneStatus.IsEnterTableInitCompleted)
            {
                _gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.FAILED_NETWORK_DISCONNECT;
                dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
            }
        }

        /// <summary>
        /// Removes all three listeners whichever of them Execute added, then stops both timers, so
        /// neither timer reports a failure after completion.
        /// </summary>
        private void _onEnterTableInitComplete(IEvent evt)
        {
            // remove listener
            dispatcher.RemoveListener(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE, _onEnterTableInitComplete);
            dispatcher.RemoveListener(MainEvent.ENTER_TABLE_DATA_CHANGE, _enterTableDataChangeCallBack);
            dispatcher.RemoveListener(MainEvent.CMD_TABLE_RES_ASYNC_LOAD_COMPLETE, _tableResLoadComplete);

            _stopEnterTimer();
        }

        private void _enterTableDataChangeCallBack()
        {
            // The listener is removed first so this retry of CMD_ENTER_GAME happens once per run
            // of the command.
            dispatcher.RemoveListener(MainEvent.ENTER_TABLE_DATA_CHANGE, _enterTableDataChangeCallBack);

            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_GAME);
        }

        private void _tableResLoadComplete(IEvent evt)
        {
            dispatcher.RemoveListener(MainEvent.CMD_TABLE_RES_ASYNC_LOAD_COMPLETE, _tableResLoadComplete);

            dispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_ENTER_GAME);
        }
    }
}
