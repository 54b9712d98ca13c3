/*
 * Mediator for the store view. It listens on three dispatchers: the cross-context one for model
 * refreshes, the pay dialog and chip changes; its own for merchant clicks, feedback red points and
 * exit; and the view's for enter, close and red-point requests. When goods or merchant data are
 * missing it asks the payment service for them instead of drawing. Merchant data is grouped into
 * runs of the same pay type, and the channel view is rebuilt only when the merchant set differs
 * from the copy kept from the last rebuild.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Public;
using ObdaVel;
using ObdaVel.Pattern;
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

public class StoreMediator : EventMediator {
	private bool m_bIsCanShowGoods;
	/// <summary>
	/// Copy of the merchants last drawn, used by _updateChannelPanel to skip redrawing an unchanged
	/// list.
	/// </summary>
	private List<MerchantData> m_arrMerchantDatas = new List<MerchantData>();

	[Inject]
	public StoreView m_view{ set; get; }

	[Inject]
	public IPaymentModel m_model{set; get; }

	[Inject]
	public IPaymentService m_service{ set; get; }

	[Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
	public IEventDispatcher m_crossDispatcher{ get; set; }

	#region implemented abstract members of Mediator

	public override void OnRegister () {
		base.OnRegister ();
		_UpdateListener (true);
	}

	public override void OnRemove () {
		base.OnRemove ();
		_UpdateListener (false);
	}

	/// <summary>
	/// Called with true from OnRegister and false from OnRemove, so every listener here is removed
	/// with the same handler it was added with.
	/// </summary>
	private void _UpdateListener(bool toAdd){
		//支付模型
		m_crossDispatcher.UpdateListener(toAdd, StoreEvent.Event_Refresh_Channel_View, _updateChannelPanel);
		m_crossDispatcher.UpdateListener(toAdd, StoreEvent.CMD_Rrfresh_Goods_View_Event, _OnRefreshGoodsView);
		m_crossDispatcher.UpdateListener(toAdd, StoreEvent.Event_Open_Pay_Dlg_Event, _OpenSmsPayDlg);
		m_crossDispatcher.UpdateListener(toAdd, GG_HallCmd.GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, _OnChipsChanged);
		//商店界面
		dispatcher.UpdateListener (toAdd, StoreEvent.EVENT_CLICK_MERCHANT_ITEM, _eventClickMerchantItem);
		m_view.dispatcher.UpdateListener (toAdd, StoreEvent.CMD_Entered_View, _OnEnteredView);
		m_view.dispatcher.UpdateListener (toAdd, StoreEvent.CMD_Close_Store_View_Event, _CloseView);

		dispatcher.UpdateListener (toAdd, ObdaVel.DCenter.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH, _eventFeedBackRedPoint);
		dispatcher.UpdateListener (toAdd, LobbyEvent.EVENT_SHOW_RED_POINT, _eventUpdateFeedBackRedPoint);//影响用户反馈红点
		m_view.dispatcher.UpdateListener (toAdd, StoreView.UPDATE_FEEDBACK_RED_POINT, _updateFeedBackRedPoint);
		//退出商店界面
		dispatcher.UpdateListener(toAdd,StoreEvent.CMD_Exit_Store_View,_onExitStoreView);
	}

	private void _updateFeedBackRedPoint(){

		var switchShow = Singleton<RedPointHelper>.Instance.GetSingleRedPoint(ObdaVel.DCenter.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH);
		m_view.ShowFeedBackRedPoint (switchShow);
	}

	private void _eventUpdateFeedBackRedPoint(IEvent evt)
	{
		RedPointData data = evt.data as RedPointData;
		
		// Only the feedback red-point type is handled; any other type returns without touching the
		// view.
		ObdaVel.DCenter.UserCommonMsgNotifyType type = (ObdaVel.DCenter.UserCommonMsgNotifyType)data.eType;
		switch(type)
		{
		case ObdaVel.DCenter.UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH:
			
			break;
		default:
			return;
		}
		
		bool isShow = data.bShow;
		m_view.ShowFeedBackRedPoint (isShow);
	}

	private void _eventFeedBackRedPoint()
	{
		m_view.ShowFeedBackRedPoint (true);
	}

	private void _eventClickMerchantItem(IEvent evt){
		GameObject go = evt.data as GameObject;
		if (null == go) {
			return;
		}
		m_view.SelectedTab (go);
	}

	private void _OnEnteredView(IEvent payload){
		// On entering, the chip count and channel discounts are pushed to the view before the tips
		// are shown.
		_OnChipsChanged ();
		_UpdateChannelDiscounts ();
		dispatcher.Dispatch (MyPostingTipsEvent.Show_Tips);
	}
	private void _CloseView(IEvent payload){
		dispatcher.Dispatch (MyPostingTipsEvent.Hide_Tips);
	}

	private void _OnChipsChanged(){
		// The total chips value is converted to long for SetCarryChips.
		long playerChips = System.Convert.ToInt64(GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips);
		m_view.SetCarryChips (playerChips);
	}

	private void _UpdateChannelDiscounts(){
		if (null != m_model) {
			m_view.UpdateChannelDiscount (m_model.GetChannelDiscounts ());
		}
	}

	private void _OpenSmsPayDlg(IEvent payload){
		PayChipData data = payload.data as PayChipData;
		m_view.OpenSmsPayDlg (data);
	}

	private void _OnRefreshGoodsView(){
		List<PayChipData> listChips = m_model.GetAllGoodsDatas ();
		// An empty or null goods list triggers a service request, and nothing is drawn on this
		// call.
		if (null == listChips || listChips.Count <= 0) {
			m_service.RequestGoodsList(true);
			return;
		}
		// Discounts are set before the goods are redrawn, and the default top tab is selected
		// last.
		m_view.UpdateChannelDiscount (m_model.GetChannelDiscounts ());
		m_view.RefreshGoodsView ();
		m_view.ShowDefaultTopStoreTabBar ();
	}

	private void _updateChannelPanel(){
		// The view is activated before any early return, so it shows even while a request is
		// pending.
		m_view.gameObject.SetActive (true);
		List<MerchantData> merchants = m_model.GetMerchantDatas();
		List<List<MerchantData>> arrMerchants = new List<List<MerchantData>>();
		StorePayType type = StorePayType.PAY_TYPE_UNKNOWN;
		// A set unlock-limit flag forces a fresh request even with cached merchants; it is cleared
		// first so the next refresh with data can draw.
		if (null == merchants || merchants.Count <= 0 || m_model.IsUnlockLimit()) {
			if(m_model.IsUnlockLimit())
				m_model.SetUnlockLimit(false);
			m_service.RequestChannelList(true);
			return;
		}

		List<MerchantData> list = new List<MerchantData>();
		// Trace with pay types A, A, B: A and A collect in list; at B (the last index) isNewType
		// is true, so [A, A] closes and [B] is added alone, giving [[A, A], [B]]. With A, B, B the
		// change at index 1 closes [A]; then the last B matches, so [B, B] closes, giving [[A],
		// [B, B]].
		for (int i=0,size = merchants.Count; i < size; ++i) {
			MerchantData merchantData = merchants [i];
			
			// A group is closed when the pay type changes, leaving the current merchant to start
			// the next group. At the last index the merchant is added before closing when its pay
			// type matches, which also covers a one-item list; otherwise it forms its own group.
			if (type != merchantData.m_pay_type && type != StorePayType.PAY_TYPE_UNKNOWN|| i == merchants.Count-1) {
				List<MerchantData> arrMs = new List<MerchantData>();
				bool isNewType = type != merchantData.m_pay_type && type != StorePayType.PAY_TYPE_UNKNOWN;
				if(i == merchants.Count-1 && !isNewType){
					list.Add(merchantData);
				}
				for (int ai = 0; ai < list.Count; ai++) {
					arrMs.Add(list[ai]);
				}
				
				arrMerchants.Add(arrMs);
				list.Clear();
				if(i == merchants.Count-1 && isNewType){
					arrMerchants.Add(new List<MerchantData>{ merchantData });
				}
			}
			
			// After the last index's group is closed, this still appends that merchant to list,
			// which is why list is cleared after the loop.
			list.Add (merchantData);
			type = merchantData.m_pay_type;
		}
		list.Clear ();

		// A different count is a change. With equal counts both lists are copied, sorted by the
		// same comparer and compared pair by pair, so elements are matched in comparer order
		// rather than arrival order.
		bool isMerchantChanged = merchants.Count != m_arrMerchantDatas.Count;
		if (merchants.Count == m_arrMerchantDatas.Count) {
			List<MerchantData> arrA = new List<MerchantData>(m_arrMerchantDatas);
			List<MerchantData> arrB = new List<MerchantData>(merchants);
			arrA.Sort(new MerchantDataCompare());
			arrB.Sort(new MerchantDataCompare());
			for(int i=0; i<arrA.Count;++i){
				if(!arrA[i].Compare(arrB[i])){
					isMerchantChanged = true;
					break;
				}

			}
		}

		// When nothing changed, the channel view and discounts are left as already drawn.
		if (isMerchantChanged) {
			m_arrMerchantDatas.Clear();
			foreach( MerchantData item in merchants ){
				m_arrMerchantDatas.Add(item);
			}
			m_view.RefreshChannelView (arrMerchants);
			_UpdateChannelDiscounts ();
		}
	}


	private void _onExitStoreView()
	{
		// Exit only starts the view's close animation.
		m_view.PlayCloseAnim ();
	}
	#endregion
}
