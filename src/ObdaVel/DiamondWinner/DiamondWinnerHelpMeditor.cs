/*
 * Connects the help view to its data while this mediator is registered. It listens on the HTTP
 * service's dispatcher for the help-data response to hide the view's loading indicator. It listens
 * on its own dispatcher for EVENT_REFRESH_HELP_VIEW to redraw the view from the help model.
 * OnRegister adds, and OnRemove removes, the same two handlers through _UpdateListener.
 */
using strange.extensions.mediation.impl;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerHelpMeditor : EventMediator
    { 
        [Inject]
        public DiamondWinnerHelpView m_view { get; set; }

        [Inject]
        public IDianmondWinnerHelpModel m_model { get; set; }

        #region UNITY_YUN
        public override void OnRegister()
        {
            base.OnRegister();
            this._UpdateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            this._UpdateListener(false);
        }
        #endregion

        void _UpdateListener(bool toAdd)
        {
            Singleton<DiamondWinnerHttpService>.Instance.dispatcher.UpdateListener(toAdd,
                DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent.EVENT_RETURN_HELP_DATA_SERVICE, OnHelpDataResp);

            this.dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_REFRESH_HELP_VIEW, _OnRefreshHelpView);

        }

        void OnHelpDataResp(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            m_view.HideDataLoading();
        }

        void _OnRefreshHelpView(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            m_view.Refresh(m_model.GetHelpDatas());
        }
    }
}
