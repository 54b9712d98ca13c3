/*
 * Connects the offline activity info dialog's view to dispatcher events. On registration it
 * subscribes three handlers, and on removal it unsubscribes them through the same helper. Each
 * handler reads the injected model when its event arrives and pushes either the stored info or the
 * submit state into the view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Http;
using ObdaVel.Lobby;
using ObdaVel.Public;
namespace ObdaVel.Lobby
{
	public class OfflineActivityInfoMediator : EventMediator
	{		
        [Inject]
        public OfflineActivityInfoView m_view{ get; set; }

        [Inject]
        public IOfflineActivityInfoModel  offlineActivityInfoModel { get; set; }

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
        /// One toggle serves both add and remove, so the same three event/handler pairs are always
        /// attached and detached together. A listener left attached after removal would keep
        /// calling into a view that is gone.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, OfflineActivityEvent.Event_OfflineActivity_Info_Hide_Loading, _OnHideLoading);
            dispatcher.UpdateListener(toAdd, OfflineActivityEvent.Event_CheckOut_OfflineActivityInfo_Response, _OnRefreshView);
            dispatcher.UpdateListener(toAdd, OfflineActivityEvent.Event_Submit_OfflineActivityInfo_Response, _OnSubmitRep); 
        }

        private void _OnHideLoading()
        {
            m_view.HideDataLoading();
        }

        /// <summary>
        /// The event payload is ignored. The handler shows whatever the model holds at the moment
        /// the check-out response event is dispatched.
        /// </summary>
        private void _OnRefreshView(IEvent evt)
        {
            OfflineActivityInfoData offlineActivityInfoData = offlineActivityInfoModel.GetOfflineActivityInfoData();
            m_view.RefreshView(offlineActivityInfoData);
        }

        private void _OnSubmitRep(IEvent evt)
        {
            // If the model reports the info as submitted, the submit button is hidden and the
            // contact, input mask and tips are shown. If not, the submit button is shown and the
            // other three are hidden.
            bool bSubmited = offlineActivityInfoModel.GetSubmitState();
            m_view.ShowSunmit(!bSubmited);
            m_view.ShowContactFB(bSubmited);
            m_view.ShowInputMask(bSubmited);
            m_view.ShowSumitTips(bSubmited);
        }
    }
}
