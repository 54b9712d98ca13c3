/*
 * Mediator for the detail report view. It listens on the context dispatcher for score countdown
 * updates and restarts the view's countdown with the value received. The listener is added in
 * OnRegister and removed in OnRemove through the same method.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using ObdaVel.Lobby;
using IEvent = strange.extensions.dispatcher.eventdispatcher.api.IEvent;
using EmptyCallback = strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback;
using EventCallback = strange.extensions.dispatcher.eventdispatcher.api.EventCallback;

namespace ObdaVel.Table.Rummy
{
    public class FinalReportDetailInfoMediator : EventMediator
    {
        #region view property
        [Inject]
        public FinalReportDetailInfoView m_view { get; set; }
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
            base.OnRemove();
            updateListeners(false);
        }

        private void updateListeners(bool bAdd)
        {
            dispatcher.UpdateListener(bAdd, FinalReportCtrlEvent.EVENT_UPDATE_SCORE_COUNT_DOWN, _eventUpdateScoringTimerCallBack);
        }
        #endregion

        #region Sys Event
        private void _eventUpdateScoringTimerCallBack(IEvent evt)
        {
            // The data must be a boxed int. Values outside 0 to 10, or any update while the view
            // is inactive, are ignored; for example, 7 restarts the countdown at 7 and 11 is
            // dropped. The 10 upper bound matches the view's fill of countDownTime / 10.
            int countDownTime = (int)evt.data;
            if (countDownTime < 0 || countDownTime > 10 || !m_view.isActiveAndEnabled)
            {
                return;
            }
            m_view.StartCountDown(countDownTime);
        }
        #endregion

    }
}
