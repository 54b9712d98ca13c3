/*
 * Connects the diamond main view to the feature's models through the event dispatcher.
 * Registration subscribes three handlers, and removal unsubscribes the same three, so the view
 * reacts only while it is mediated. The refresh handlers ignore the event data and pull the
 * current state from the injected models. The loading handler passes its show flag straight to the
 * view.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using ObdaVel.DiamondWinner;
using ObdaVel.Public;
using ObdaVel.Main;

namespace ObdaVel.DiamondWinner
{
    public class DiamondMainMeditor : EventMediator
    {
        public DiamondMainMeditor()
        {
        }

        [Inject] public DiamondMainView m_view { get; set; }

        [Inject] public IDiamondWinnerMainModel m_Diamond_model { get; set; }

        [Inject] public IDianmondWinnerAllUserAwardModel m_userAwardModel { get; set; }

        [Inject] public ISceneStatus m_sceneStatus { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            _UpdateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            _UpdateListener(false);
        }

        /// <summary>
        /// A single method drives both adding and removing, so the two listener sets cannot drift
        /// apart.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_REFRESH_MAIN_VIEW, _OnRefreshMainView);
            dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_REFRESH_ALL_USER_AWARD_VIEW,
                _OnRefreshAllUserAwardView);
            dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_SHOW_DATA_LOADING, _eventShowDataLoadingCallBack);
        }

        private void _eventShowDataLoadingCallBack(IEvent evt)
        {
            // The event data must be a boxed bool; any other payload, including null, makes this
            // unboxing throw.
            bool isShow = (bool)evt.data;
            m_view.ShowLoading(isShow);
        }

        private void _OnRefreshAllUserAwardView(IEvent evt)
        {
            m_view.RefreshAllUserAwardView(m_userAwardModel.GetAllUserAwardDatas());
        }

        private void _OnRefreshMainView(IEvent evt)
        {
            m_view.RefreshMainView(m_Diamond_model.GetMainDatas(), m_Diamond_model.m_itemType);
        }
    }
}
