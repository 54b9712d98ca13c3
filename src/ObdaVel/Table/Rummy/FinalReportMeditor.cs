/*
 * Mediator for the main final report view. It answers the view's GET_REPORT_DATAS request by
 * passing it the model's data, and forwards score countdown updates in the range 0 to 10. On the
 * detail button it stores the view's remaining countdown in the model and opens the detail view
 * through the pool manager. The detail view then starts its own countdown from that stored value,
 * so the remaining time carries over from one screen to the other.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using Gaple;
using ObdaVel.Lobby;
using ObdaVel.Table.Rummy;
using IEvent = strange.extensions.dispatcher.eventdispatcher.api.IEvent;
using EmptyCallback = strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback;
using EventCallback = strange.extensions.dispatcher.eventdispatcher.api.EventCallback;

namespace ObdaVel.Table.Rummy
{
    public class FinalReportMeditor : EventMediator
    {
        #region view property
        [Inject]
        public FinalReportView m_view { get; set; }
        [Inject]
        public IFinalReportDataModel m_finalReportModel { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        #endregion

        #region override base
        public override void OnRegister()
        {
            base.OnRegister();
            updateListeners(true);
        }

        public override void OnRemove()
        {
            // Removes the same three listeners that OnRegister added.
            updateListeners(false);
        }

        private void updateListeners(bool bAdd)
        {
            // Two listeners sit on the view's dispatcher; the countdown update comes from the
            // context dispatcher.
            m_view.dispatcher.UpdateListener(bAdd, FinalReportView.CLICK_DETAIL_BTN, _onClickDetailBtnCallBack);
            m_view.dispatcher.UpdateListener(bAdd, FinalReportView.GET_REPORT_DATAS, _getReportDatasCallBack);
            dispatcher.UpdateListener(bAdd, FinalReportCtrlEvent.EVENT_UPDATE_SCORE_COUNT_DOWN, _eventUpdateScoreCountDownCallBack);
        }
        #endregion

        #region sys event
        private void _eventUpdateScoreCountDownCallBack(IEvent evt)
        {
            // The data must be a boxed int; values outside 0 to 10, or any update while the view
            // is inactive, are ignored.
            int countDownTime = (int)evt.data;
            if (countDownTime < 0 || countDownTime > 10 || !m_view.isActiveAndEnabled)
            {
                return;
            }
            m_view.StartCountDown(countDownTime);
        }

        private void _getReportDatasCallBack()
        {
            // A null report from the model is logged, and the view is left as it was.
            FinalReportData data = m_finalReportModel.GetReportDatas();
            if (data == null)
            {
                TFDebugLog.Error("FinalReportMeditor:_getReportDatasCallBack,m_reportData is null");
                return;
            }
            m_view.SetFinalReportData(data);
        }

        private void _onClickDetailBtnCallBack(IEvent evt)
        {
            // The remaining count is written into the shared report object before the detail view
            // opens. For example, a click at 6 makes the detail countdown begin at 6.
            int countDownTime = (int)evt.data;
            m_finalReportModel.SetLeftScoringTime(countDownTime);
            m_manager.OpenView(PoolViewType.FinalReportDetailInfo_View);
        }
        #endregion
    }
}
