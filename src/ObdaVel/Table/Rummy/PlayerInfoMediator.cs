/*
 * Connects the Rummy table's player-info view to table events: on registration it subscribes to
 * view and context events and fills in room info, and on removal it drops the same subscriptions.
 * Each handler unpacks evt.data, usually an object[] with fixed positions, and forwards it to the
 * view, the models or the dialog manager. Several handlers also dispatch a table-state command
 * carrying a delay returned by the view, so the state change waits for the view's countdown or
 * tips.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using ObdaVel.BagSystem;
using ObdaVel.Lobby;
using ObdaVel.Main;
using UnityEngine;
using Gaple;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    public class PlayerInfoMediator : EventMediator
    {
        private Sequence m_dealSeq;
        private int m_nDealPosid = -1;
        [Inject]
        public PlayerInfoView m_view { get; set; }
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
        public IPlayerInfoMgr m_playerInfoModel { get; set; }
        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }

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
        /// One list serves both adding and removing, so every listener subscribed in OnRegister is
        /// the exact one removed in OnRemove, and a new event needs adding here only. The transform
        /// event is heard on the view's dispatcher and all others on the mediator's.
        /// </summary>
        void _UpdateListener(bool toAdd)
        {
            m_view.dispatcher.UpdateListener(toAdd, "SET_PLAYER_TRANSFORM_INFO", _setPlayerTransformInfo);
            dispatcher.UpdateListener(toAdd, "Play_Update_Room_Info", _updateRoomInfo);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_START_GAME_BEGIN_COUNT_DOWN, _eventStartGameCountDownCallBack);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_STOP_GAME_BEGIN_COUNT_DOWN, _eventStopStartGameCountDownCallBack);
            dispatcher.UpdateListener(toAdd, FinalReportCtrlEvent.EVENT_APPERA_FINAL_REPORT, _eventAppearFinalReportCallBack);
            dispatcher.UpdateListener(toAdd, TableCtrlEvent.EVENT_CLEAR_PLAYERINFO_VIEW, _eventClearPlayerInfoView);
            dispatcher.UpdateListener(toAdd, ObdaVel.Main.GiftStoreEvent.Event_Send_Gift_Fly_Anim, _playGiftAnim);
            dispatcher.UpdateListener(toAdd, "Play_Porp_Anim_Event", _playPropAnim);
            dispatcher.UpdateListener(toAdd, "Play_Add_Friend_Anim_Event", _playAddFriendAnim);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_TIE_BALANCING_TIPS, _eventShowTieBalancingCallBack);
            dispatcher.UpdateListener(toAdd, "Update_PlayerInfo_Tips_Event", _eventShowPlayerInfoTipsCallBack);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_START_SCORE_COUNT_DOWN, _eventStartScoreCountDownCallBack);
            dispatcher.UpdateListener(toAdd, PlayerInfoCtrlEvent.EVENT_STOP_SCORE_COUNT_DOWN, _eventStoreScoreCountDownCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SET_TRUSTEE_MASK_VISIBLE, _eventSetTrusteeMaskVisibleCallBack);
        }
        /// <summary>
        /// 停止计分倒计时
        /// </summary>
        private void _eventStoreScoreCountDownCallBack()
        {
            m_view.StopScoreCountDown();
        }

        private void _eventStartScoreCountDownCallBack(IEvent evt)
        {
            // The event data must be a boxed int, or the unboxing cast throws.
            int nTime = (int)evt.data;
            m_view.StartScoreCountDown(nTime);
        }
       
        private void _eventShowPlayerInfoTipsCallBack(IEvent evt)
        {
            // Expects a bool at index 0, a PlayerInfoTipsType at index 1 and an optional boxed
            // float time at index 2; without it the view gets -1.
            object[] param = evt.data as object[];
            bool isShow = Convert.ToBoolean(param[0]);
            PlayerInfoTipsType eTipsType = (PlayerInfoTipsType)param[1];
            float fTime = -1;
            if (param.Length >= 3)
            {
                fTime = (float)param[2];
            }
            m_view.UpdateTips(isShow, eTipsType, fTime);
        }

        private void _eventSetTrusteeMaskVisibleCallBack(IEvent evt)
        {
            bool is_visible = (bool)evt.data;
            m_view.ShowTrusteeMask(is_visible);

        }
        
        private void _eventShowTieBalancingCallBack()
        {
            //平衡积分展示
            float time = m_view.ShowTieBalancingTips(2f);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }
        /// <summary>
        /// 记录玩家头像位置、聊天框位置、积分框位置，创建通用Command将这些位置信息传至飞行动画
        /// </summary>
        /// <param name="evt"></param>
        void _setPlayerTransformInfo(IEvent evt)
        {
            Transform[] trsSet = evt.data as Transform[];
            if (trsSet == null)
            {
                return;
            }
            // The model is filled before the event is dispatched, so anything handling
            // CMD_GET_PLAYER_TRANSFORM_INFO already sees the new transforms.
            m_playerInfoModel.SetPlayerTransformInfo(trsSet);
            dispatcher.Dispatch(PlayerInfoCtrlEvent.CMD_GET_PLAYER_TRANSFORM_INFO);
        }

        void _playAddFriendAnim(IEvent evt)
        {
            object[] param = evt.data as object[];
            int add_userid = (int)param[0];
            int my_userid = (int)param[1];
            m_view.PlayAddFriend(add_userid, my_userid);
        }
        /// <summary>
        /// 使用道具后的动画
        /// </summary>
        /// <param name="evt"></param>
        void _playPropAnim(IEvent evt)
        {
            object[] param = evt.data as object[];
            // Requires exactly three entries: a string and two ints, passed to the view in that
            // order.
            if (param.Length != 3)
            {
                TFDebugLog.Error("PlayerInfoMediator::playPropAnim param is error");
                return;
            }
            m_view.PlayPropAnim(param[0] as string, (int)param[1], (int)param[2]);
        }
        /// <summary>
        /// 打赏礼物的动画
        /// </summary>
        /// <param name="evt"></param>
        void _playGiftAnim(IEvent evt)
        {
            object[] param = evt.data as object[];
            // Fewer than three entries is logged and ignored; extra entries are allowed.
            if (param.Length < 3)
            {
                TFDebugLog.Error("PlayerInfoMediator::_playGiftAnim param is error");
                return;
            }

            //获取玩家的座位ID
            int m_nSendGiftPlayerID = (int)param[0];
            int fromPosid = m_model.GetPosIdByUserId(m_nSendGiftPlayerID);
            //获取打赏礼物的图片
            int m_nSendGiftId = (int)param[1];
            GiftBaseInfo m_giftData = m_giftStoreModel.GetGiftDataByGiftId(m_nSendGiftId);
            if (m_giftData == null)
            {
                TFDebugLog.Error("PlayerInfoMediator::_playGiftAnim | giftData is null");
                return;
            }
            string m_sGiftImgName = m_giftData.m_imgUrl;

            //界面打赏的所有玩家用户ID
            List<int> m_nAllToGiftPlayerID = param[2] as List<int>;
            // One animation is played per recipient other than the sender, e.g. sender 5 with
            // recipients [5, 7, 9] yields two flights, from the seat of 5 to the seats of 7 and 9;
            // the full param array goes to the view each time.
            for (int i = 0; i < m_nAllToGiftPlayerID.Count; i++)
            {
                int UserID = m_nAllToGiftPlayerID[i];
                if (m_nSendGiftPlayerID == UserID)
                {
                    continue;
                }
                //获取玩家的座位ID
                int toPosid = m_model.GetPosIdByUserId(UserID);
                m_view.PlayGiftAnim(fromPosid, toPosid, m_sGiftImgName, param);
            }
        }

        void _updateRoomInfo(IEvent evt)
        {
            m_view.UpdateRoomInfo(m_model.GetRoomInfo());
        }

        void _eventClearPlayerInfoView(IEvent evt)
        {
            m_view.ClearView();
        }

        void _eventAppearFinalReportCallBack(IEvent evt)
        {
            // Expects the report list at index 0, an int time at 1, an int game-over type at 2 and
            // a bool at 3 that decides whether the final report opens.
            object[] param = evt.data as object[];
            List<ReportData> finalReportData = param[0] as List<ReportData>;
            if (finalReportData == null || param.Length < 4)
            {
                TFDebugLog.Error("FinalReportMeditor:_eventAppearFinalReportCallBack():finalReportData is invalid");
                return;
            }

            //清除信息界面的信息
            m_view.UpdateTips(false, PlayerInfoTipsType.WaitForOthersDeclare, -1f);

            //确定是否展示结算界面
            bool isShowFinalReport = (bool)param[3];
            if (isShowFinalReport)
            {
                //结算界面
                FinalReportData reportData = new FinalReportData();
                reportData.m_arrReports = finalReportData;
                reportData.m_scoringTime = (int)param[1];
                reportData.m_gameoverType = (int)param[2];
                // The report data is stored in the model before the pooled view is opened, so it
                // is already in place when FinalReport_View opens.
                m_finalReportModel.SetReportDatas(reportData);
                m_manager.OpenView(PoolViewType.FinalReport_View);
            }else
            {
                //非结算界面,显示计时器
                m_view.UpdateTips(true,PlayerInfoTipsType.WaitForNextRound, (int)param[1] / 1.0f);
            }
        }

        void _eventStopStartGameCountDownCallBack()
        {
            //关闭倒计时界面
            m_view.CloseStartCountDown();
            // A fixed 0.05 delay forces the state switch almost at once after the countdown
            // closes.
            dispatcher.Dispatch(TableStateEvent.CMD_FORCED_ACTION_STATE, (float)0.05);  //进行强制切换状态
        }

        void _eventStartGameCountDownCallBack(IEvent evt)
        {
            int nTime = (int)evt.data;
            // The view returns how long the countdown for nTime takes, and that value delays the
            // common state command.
            float delay = m_view.PlayStartGameCountDown(nTime);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, delay);
        }

    }
}
