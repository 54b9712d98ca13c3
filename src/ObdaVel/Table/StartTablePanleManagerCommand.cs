/*
 * Registers four listeners on the command's dispatcher. They route final-report close, room switch
 * and view open and close events to the injected table panel manager. Open and close events carry
 * an object[] of {PoolViewType, GameObject}. Data that is null or has fewer than two elements is
 * ignored.
 */
using strange.extensions.command.impl;
using DG.Tweening;
using ObdaVel.Lobby;
using ObdaVel.Table.Rummy;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace ObdaVel.Table
{
    public class StartTablePanleManagerCommand : EventCommand
    {
        [Inject]
        public ITablePanelManager tablePanleManager { get; set; }
        public override void Execute()
        {
            //finalReport close
            dispatcher.AddListener(FinalReportCtrlEvent.EVENT_CLOSE_FINAL_REPORT_PANEL, _eventCloseFinalReportCallBack);
            //switch room
            dispatcher.AddListener(TableCtrlEvent.EVENT_SWITCH_ROOM, _eventSwitchRoomCallBack);
            //open
            dispatcher.AddListener(Main.MainEvent.EVENT_OPEN_VIEW, _eventOpenViewCallBack);
            //close
            dispatcher.AddListener(Main.MainEvent.EVENT_CLOSE_VIEW, _eventCloseViewCallBack);


        }


        private void _eventCloseFinalReportCallBack()
        {
            // Setting this flag lets the following RemovePanel of FinalReport_View restore the
            // table or return to the lobby.
            tablePanleManager.SetFinalReportState(true);
        }

        private void _eventSwitchRoomCallBack()
        {
            // On a room switch, every tracked view is closed through the pool.
            tablePanleManager.OnDestroy();
        }

        private void _eventOpenViewCallBack(IEvent evt)
        {
            if (evt == null)
                return;
            object[] t = evt.data as object[];
            if (t == null || t.Length < 2)
                return;
            ObdaVel.Lobby.PoolViewType poolViewType = (ObdaVel.Lobby.PoolViewType)t[0];
            GameObject sender = t[1] as GameObject;
            tablePanleManager.AddPanel(poolViewType, sender);
        }

        private void _eventCloseViewCallBack(IEvent evt)
        {
            if (evt == null)
                return;
            object[] t = evt.data as object[];
            if (t == null || t.Length < 2)
                return;
            ObdaVel.Lobby.PoolViewType poolViewType = (ObdaVel.Lobby.PoolViewType)t[0];
            GameObject sender = t[1] as GameObject;
            tablePanleManager.RemovePanel(poolViewType, sender);
        }


    }
}
