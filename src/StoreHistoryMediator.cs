/*
 * Connects StoreHistoryView to events: a history-list response from the payment service hides the
 * loading indicator, and a cross-context refresh event redraws the list. Listeners are added on
 * register and removed on remove through one helper, so both calls handle the same event and
 * handler pairs.
 */
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple;

using ObdaVel.Payment;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Http;

using LitJson;
public class StoreHistoryMediator : EventMediator {
	[Inject]
	public StoreHistoryView m_view{set; get; }
	#region Data
	[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
	public IEventDispatcher m_crossDispatcher { get; set; }
	[Inject]
	public IPaymentService m_payService{ get; set; }
	#endregion
	#region implemented abstract members of Mediator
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
    private void _UpdateListener(bool toAdd) {
        m_payService.dispatcher.UpdateListener(toAdd, StoreHttpEvent.Event_Request_History_List, _OnHistoryResp);
        m_crossDispatcher.UpdateListener(toAdd, StoreEvent.Event_Refresh_History_View_Event, _OnRefreshView);
	}
	private void _OnHistoryResp(IEvent evt) {
		// Only the spinner is handled here; the list itself is redrawn when the refresh event
		// arrives.
		m_view.HideDataLoading ();
	}
	private void _OnRefreshView() {
		m_view.RefreshView ();
	}
	#endregion
}
