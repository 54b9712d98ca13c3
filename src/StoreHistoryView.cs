/*
 * Store history screen that is opened and closed through a dialog pool. Start enters it, which
 * shows a loading indicator and asks the payment service for the history list. RefreshView draws
 * the list and is called both when the enter animation finishes and on the mediator's refresh
 * event. It waits until the animation is done and the data exists.
 */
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

public class StoreHistoryView : ObdavelEventView {

	[Inject]
	public IPaymentService m_service { get; set; }

	[Inject]
	public IDialogPoolManager m_manager { get; set; }

	[Inject]
	public IPaymentModel m_model { get; set; }

	public ListScrollRect m_ScrollRect;
	public GameObject m_NoRecordLayer;
	public GameObject m_ListLayer;


	protected override void Awake ()
	{
		base.gameObject.SetActive (true);
	}
	
	protected override void Start()
	{
		base.Start ();
		OnEnter ();
	}

	#region Override ObdavelEventView
	public override void OnEnter ()
	{
		base.OnEnter ();
		ShowDataLoading ();
		m_service.RequestHistoryList ();
	}

	protected override void _HideAllView ()
	{
		base._HideAllView ();
		if (null != m_NoRecordLayer) {
			m_NoRecordLayer.SetActive (false);
		}
		if (null != m_ListLayer) {
			m_ListLayer.SetActive (false);
		}
	}

	protected override void EnterAnimFinished ()
	{
		base.EnterAnimFinished ();
		RefreshView ();
	}
	#endregion

	public void RefreshView() {
		// Whichever of the enter animation and the data arrives last triggers the real redraw;
		// earlier calls return here.
		if (!m_bIsEnterAnimFinished || null == m_model.GetHistoryDatas() || null == m_ListLayer || null == m_ScrollRect || null == m_NoRecordLayer) {
			return;
		};
		// With an empty list the no-record layer shows and the list layer and scrolling are turned
		// off; RefreshContent still runs either way.
		bool hasData = m_model.GetHistoryDatas().Count > 0;
		if (null != m_NoRecordLayer) {
			m_NoRecordLayer.SetActive (!hasData);
		}
		if (null != m_ListLayer) {
			m_ListLayer.SetActive (hasData);
			m_ScrollRect.enabled = hasData;
		}
		if (null != m_ScrollRect) {
			m_ScrollRect.RefreshContent ();
		}
	}

	public void PlayOpenAnim() {
		base.gameObject.SetActive (true);
	}

	public override void PlayCloseAnim() {
		// Hands the view back to the pool and clears the spinner, which is still up if the view
		// closes before the response.
		m_manager.CloseView (PoolViewType.Store_History_View);
		HideDataLoading ();
	}
}
