/*
 * Connects the offline activity dialog's view to dispatcher events. Listeners are added on
 * register and removed on remove. The hide-loading event clears the view's loading indicator, and
 * the response event refreshes the view from the model.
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
	public class OfflineActivityMediator : EventMediator
	{
		[Inject]
		public OfflineActivityView m_view{ get; set; }

        [Inject]
        public IOfflineActivityModel  offlineActivityModel { get; set; }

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
		/// Add and remove go through the same two pairs, so removal detaches exactly what
		/// registration attached.
		/// </summary>
		private void _UpdateListener(bool toAdd)
		{
			dispatcher.UpdateListener(toAdd, OfflineActivityEvent.Event_OfflineActivity_Hide_Loading,  _OnHideLoading);
			dispatcher.UpdateListener(toAdd, OfflineActivityEvent.Event_OfflineActivity_Response, _OnRefreshView);			
		}

		private void _OnHideLoading()
		{
			m_view.HideDataLoading();
		}

		/// <summary>
		/// The event payload is ignored and the data is pulled from the model. If the model returns
		/// null, RefreshView logs an error and leaves the view unchanged.
		/// </summary>
		private void _OnRefreshView(IEvent evt)
		{
            OfflineActivityData offlineActivityData = offlineActivityModel.GetOfflineActivityData();
			m_view.RefreshView(offlineActivityData);
		}
	}	
}
