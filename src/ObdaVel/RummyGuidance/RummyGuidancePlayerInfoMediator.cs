/*
 * Bridges table events to the player-info view of the rummy guidance table, turning event payloads
 * into view calls and, for countdowns and tips, dispatching the view's returned delay to the table
 * state machine. A single flag in _UpdateListener subscribes every handler when the mediator
 * registers and unsubscribes the same set when it is removed. Most payloads arrive as object
 * arrays whose element positions and boxed types are fixed by the casts in each handler; a payload
 * of the wrong type throws an InvalidCastException. Gift animations resolve user ids to seat
 * positions through the table model, and the final report handler fills the report model before
 * opening the pooled report view.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using Gaple;
using Gaple.Table;
using ObdaVel.Lobby;
using ObdaVel.BagSystem;
using ObdaVel.Main;
using ObdaVel.Table;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Table.Rummy;
using DG.Tweening;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidancePlayerInfoMediator : EventMediator
    {
        private Sequence m_dealSeq;
        private int m_nDealPosid = -1;

        [Inject]
        public RummyGuidancePlayerInfoView m_view { get; set; }

        [Inject]
        public ITableModel m_model { get; set; }

        [Inject]
        public ITableState m_state { get; set; }

        [Inject]
        public IFinalReportDataModel m_finalReportModel { get; set; }

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }
        
        /// <summary>
        /// Listeners are attached before the first room-info refresh so that a later room-info
        /// event is handled by the same view path.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            _UpdateListener(true);

            m_view.UpdateRoomInfo(m_model.GetRoomInfo());
        }

        public override void OnRemove()
        {
            base.OnRemove();
            _UpdateListener(false);
        }

        /// <summary>
        /// One flag drives every subscription, so adding and removing always cover the same set.
        /// Only the transform event listens on the view's own dispatcher; the rest use the
        /// mediator's dispatcher.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            m_view.dispatcher.UpdateListener(toAdd, "SET_PLAYER_TRANSFORM_INFO", _setPlayerTransformInfo);
            dispatcher.UpdateListener(toAdd, "Play_Update_Room_Info", _updateRoomInfo);

            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_START_GAME_BEGIN_COUNT_DOWN, _eventStartGameCountDownCallBack);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_STOP_GAME_BEGIN_COUNT_DOWN, _eventStopStartGameCountDownCallBack);

            dispatcher.UpdateListener(toAdd, FinalReportCtrlEvent.EVENT_APPERA_FINAL_REPORT, _eventAppearFinalReportCallBack);

            dispatcher.UpdateListener(toAdd, TableCtrlEvent.EVENT_CLEAR_PLAYERINFO_VIEW, _eventClearPlayerInfoView);

            dispatcher.UpdateListener(toAdd, GiftStoreEvent.Event_Send_Gift_Fly_Anim, _playGiftAnim);

            dispatcher.UpdateListener(toAdd, "Play_Porp_Anim_Event", _playPropAnim);
            dispatcher.UpdateListener(toAdd, "Play_Add_Friend_Anim_Event", _playAddFriendAnim);

            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_TIE_BALANCING_TIPS, _eventShowTieBalancingCallBack);
                       
            dispatcher.UpdateListener(toAdd, "Update_PlayerInfo_Tips_Event", _eventShowPlayerInfoTipsCallBack);
            
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_START_SCORE_COUNT_DOWN, _eventStartScoreCountDownCallBack);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_STOP_SCORE_COUNT_DOWN, _eventStoreScoreCountDownCallBack);
        
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SET_TRUSTEE_MASK_VISIBLE, _eventSetTrusteeMaskVisibleCallBack);
        }

        private void _eventStoreScoreCountDownCallBack() {
            m_view.StopScoreCountDown();
        }

        private void _eventStartScoreCountDownCallBack(IEvent evt)
        {
            // The payload must be a boxed int, since the unboxing cast fails on any other type.
            int time = (int)evt.data;

            m_view.StartScoreCountDown(time);
        }

        private void _eventShowPlayerInfoTipsCallBack(IEvent evt)
        {
            object[] objs = evt.data as object[];
            // Convert.ToBoolean also accepts non-bool values such as an int, where 0 gives false.
            bool isShow = System.Convert.ToBoolean(objs[0]);
            PlayerInfoTipsType type = (PlayerInfoTipsType)objs[1];
            // A delay of -1 is passed when the payload has only two elements; a third element must
            // be a boxed float.
            float delay = -1;
            if (objs.Length >= 3)
            {
                delay = (float)objs[2];
            }
            m_view.UpdateTips(isShow, type, delay);
        }

        private void _eventSetTrusteeMaskVisibleCallBack(IEvent evt)
        {
            bool isShow = (bool)evt.data;
            m_view.ShowTrusteeMask(isShow);
        }

        private void _eventShowTieBalancingCallBack()
        {
            // The view reports how long the tips take, and that delay holds the table state
            // machine back before its next common action.
            float delay = m_view.ShowTieBalancingTips();
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, delay);
        }

        private void _setPlayerTransformInfo(IEvent evt)
        {
            Transform[] objs = evt.data as Transform[];
            if (objs == null)
            {
                return;
            }

            // Only the non-null check uses the payload; the transforms are not forwarded with the
            // dispatched command.
            dispatcher.Dispatch(PlayerInfoCtrlEvent.CMD_GET_PLAYER_TRANSFORM_INFO);
        }

        private void _playAddFriendAnim(IEvent evt)
        {
            object[] objs = evt.data as object[];
            int sendUserId = (int)objs[0];
            int receiveUserId = (int)objs[1];
            m_view.PlayAddFriend(sendUserId, receiveUserId);
        }


        private void _playPropAnim(IEvent evt)
        {
            var objs = evt.data as object[];
            // The payload must be exactly [string, int, int] in that order.
            if (objs.Length != 3)
            {
                TFDebugLog.Error("PlayerInfoMediator::playPropAnim param is error");
                return;
            }
            m_view.PlayPropAnim(objs[0] as string, (int)objs[1], (int)objs[2]);
        }

        private void _playGiftAnim(IEvent evt)
        {
            var objs = evt.data as object[];
            // The payload is [sender user id, gift id, List<int> of receiver ids].
            if (objs.Length < 3)
            {
                TFDebugLog.Error("PlayerInfoMediator::_playGiftAnim param is error");
                return;
            }
            int sendId = (int)objs[0];
            int sendPosId = m_model.GetPosIdByUserId(sendId);
            int giftId = (int)objs[1];
            GiftBaseInfo giftData = m_giftStoreModel.GetGiftDataByGiftId(giftId);
            if (giftData == null)
            {
                TFDebugLog.Error("PlayerInfoMediator::_playGiftAnim | giftData is null");
                return;
            }
            string giftIconName = giftData.m_imgUrl;
            List<int> arrUserIds = objs[2] as List<int>;
            // One animation plays from the sender's seat to each receiver's seat, and the sender
            // is skipped. For example, sender 7 with receivers {7, 12, 15} plays two animations,
            // to the seats of 12 and 15.
            for (int i = 0; i < arrUserIds.Count; ++i)
            {
                int userId = arrUserIds[i];
                if (sendId == userId)
                {
                    continue;
                }
                int posId = m_model.GetPosIdByUserId(userId);
                m_view.PlayGiftAnim(sendPosId, posId, giftIconName);
            }
        }

        private void _updateRoomInfo(IEvent evt)
        {
            m_view.UpdateRoomInfo(m_model.GetRoomInfo());
        }

        private void _eventClearPlayerInfoView(IEvent evt)
        {
            m_view.ClearView();
        }

        private void _eventAppearFinalReportCallBack(IEvent evt)
        {
            object[] objs = evt.data as object[];
            List<ReportData> finalReportData = objs[0] as List<ReportData>;
            // The expected payload is [List<ReportData>, scoring time int, game-over type int,
            // validity bool].
            if (finalReportData == null || objs.Length < 4)
            {
                TFDebugLog.Error("FinalReportMeditor:_eventAppearFinalReportCallBack():finalReportData is invalid");
                return;
            }
            // 关掉等待其他玩家声明提示
            m_view.UpdateTips(false, PlayerInfoTipsType.WaitForOthersDeclare);
            // The wait tip is already closed at this point, so an invalid report still hides it
            // but opens no view.
            bool isValid = (bool)objs[3];
            if (!isValid)
            {
                return;
            }
            var model = new FinalReportData();
            model.m_arrReports = finalReportData;
            model.m_scoringTime = (int)objs[1];
            model.m_gameoverType = (int)objs[2];
            // The report model must be filled before the view opens, so the view can read the data
            // as it opens.
            m_finalReportModel.SetReportDatas(model);
            m_manager.OpenView(PoolViewType.FinalReport_View);
        }

        private void _eventStopStartGameCountDownCallBack()
        {
            m_view.CloseStartCountDown();
            // A fixed 0.05 second delay is sent as a forced action state.
            dispatcher.Dispatch(TableStateEvent.CMD_FORCED_ACTION_STATE, 0.05f);
        }

        private void _eventStartGameCountDownCallBack(IEvent evt)
        {
            int time = (int)evt.data;
            // The view returns how long the countdown animation lasts, and the state machine waits
            // for that delay.
            float delay = m_view.PlayStartGameCountDown(time);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, delay);
        }
    }
}
