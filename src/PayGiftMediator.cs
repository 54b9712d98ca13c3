/*
 * Connects PayGiftView to dispatcher events for gift-list refreshes, hiding the loading state,
 * gift button clicks and pay-type selection. Listeners are added on registration and removed on
 * removal with the same handler references, which removal needs in order to match.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Lobby;
using System;

public class PayGiftMediator :EventMediator {
    [Inject]
	public PayGiftView m_view { get; set;}

	[Inject]
	public IPayGiftModel m_model {get;set;}

	public override void OnRegister()
	{
		base.OnRegister();
		
		_updateListener(true);
	}

	public override void OnRemove()
	{
		base.OnRemove();
		
		_updateListener(false);
	}


	private void _updateListener(bool toAdd)
	{
		if(toAdd)
        {
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.Event_Hide_Loading, _onHideLoading);
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.Event_PayGift_View, _onPayGiftView);

            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.ONCLISCK_VIEW_TYPE_EVENT,_tabSelected);
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.ONCLICK_PAY_TYPE_EVENT,_tabSelecpay);
        }
        else
        {
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.Event_Hide_Loading, _onHideLoading);
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.Event_PayGift_View, _onPayGiftView);

            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.ONCLISCK_VIEW_TYPE_EVENT, _tabSelected);
            dispatcher.UpdateListener(toAdd, PayGiftActivityEvent.ONCLICK_PAY_TYPE_EVENT, _tabSelecpay);
        }

    }
    void _tabSelecpay(IEvent evt)
    {
        // Unboxes the payload directly, so the event must carry an int; a null or any other type
        // throws.
        int type = (int)evt.data;
        m_view.SelectPayType(type);
    }
    void _tabSelected(IEvent evt)
    {
        if (evt == null || evt.data == null)
            return;
        HttpPayGiftData type = (HttpPayGiftData)evt.data;
        Debug.Log("OnPointerClick : _tabSelected");
        m_view.OpenActivityType(type);
    }
    private void _onPayGiftView(IEvent evt)
    {
      // Reads the model's list rather than the event payload, so any event of this type refreshes
      // from whatever list the model holds.
      List<HttpPayGiftData>data  =  m_model.m_HttpPayGiftData;
        if(data == null)
        {
            return;
        }

        // Sorts the model's own list in place with HttpPayGiftData's default comparison before the
        // view is refreshed.
        data.Sort();

        m_view.RefreshView(data);
        Debug.Log("PayGiftMediator: _onPayGiftView");
    }

    private void _onHideLoading()
    {
        m_view.HideDataLoading();
        
    }
}
