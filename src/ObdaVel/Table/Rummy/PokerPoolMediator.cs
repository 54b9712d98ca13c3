/*
 * Connects table events to the draw-pile and discard-pool view. Listeners are added on register
 * and removed on removal. Handlers unpack event payloads, which are mostly object arrays read by
 * position, and ask the models for card counts and stack-layer transforms before updating the
 * view. Each animation handler dispatches TableStateEvent.CMD_COMMON_ACTION_STATE with the
 * duration the view returns, so table state can wait for the animation to finish. The handlers
 * also show, move and hide the dealer marker.
 */
using UnityEngine;
using Gaple;
using Gaple.Table;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Poker_Card.Rummy;

namespace ObdaVel.Table.Rummy
{
	public class PokerPoolMediator : EventMediator
	{
		[Inject]
		/// <summary>
		/// 牌堆视图
		/// </summary>
		public PokerPoolView m_view { get; set; }

		[Inject]
		/// <summary>
		/// 牌堆数据
		/// </summary>
		public IPokerPoolModel m_model { get; set; }

		[Inject]
		public ITableCardModel _cardModel { get; set; }

		[Inject]
		public ITableModel TableModel { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			updateListener(true);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			updateListener(false);
		}

		/// <summary>
		/// Passing true adds every listener and false removes it, with each event bound to the same
		/// handler both times so that removal undoes registration. Handlers declared without
		/// parameters are registered as no-argument callbacks and never read the payload.
		/// </summary>
		private void updateListener(bool toAdd)
		{
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_PLAY_OPEN_FIRST_POOL_POKER_ANI, _eventPlayOpenFirstPoolPokerAniCallBack);
			// The joker-creation event is served by _eventPlayWinerAddChipsAniCallBack, which
			// plays the joker-card opening animation.
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_PLAY_CREATE_JOKER_POKER_ANI, _eventPlayWinerAddChipsAniCallBack);

			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_CONFIRM_DEALER, _eventConfirmDeclareCallBack);
			dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventShowTablePokerCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_SHUFFLE_CARDS, _eventShuffleCardCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, _eventSetDrawPokerEnableCallBack);

			dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _eventGetPokerFromDeckCallBack);

			dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI,_eventPlayStarAppearAniCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_SHOW_POKER_POOL_LIGHT_TIP, _eventShowPokerPoolLightTipCallBack);
			dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_STAND_UP, _eventStandUpCallback);

			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_DEALER, _eventUpdateDealerCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_DECK_VIEW, _eventUpdateDeckViewCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, _eventUpdatePokerPoolViewCallBack);
			dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_CHIP_POOL_VIEW, _eventUpdateChipPoolViewCallBack);
			dispatcher.UpdateListener(toAdd, TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM,OnMyselfChangeRoom);
			dispatcher.UpdateListener(toAdd, TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW, _eventClearPokerPoolViewCallBack);
			dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_DROP_ANI, _eventPlayDropAniCallBack);
		}

		private void _eventPlayDropAniCallBack(IEvent evt)
		{
			object[] data = evt.data as object[];
			if (!CommonTool.JudgeParamNullException(data, "PokerPoolMediator", "_eventPlayDropAniCallBack"))
				return;
			// Index 3 of the payload is the local-player flag; the pool highlight is removed only
			// for the local player's own drop.
			bool isMy = (bool)data[3];
			if (!isMy)
				return;
			m_view.DespawnPoolPokerLight();
		}

		private void OnMyselfChangeRoom(IEvent payload)
		{
			m_view.ShowDealerObj(false);		
		}

		private void _eventStandUpCallback(IEvent evt)
		{
			object[] data = evt.data as object[];
			if (data == null) 
				return;
			int localID = (int)data[0];
			bool isMyself = (bool)data[1];
			// data[0] is the seat's local id and data[1] the local-player flag. The dealer marker
			// hides when the local player stands up or when the seat leaving held the last dealer.
			if (isMyself || localID == TableModel.GetLastDealerPosId())
			{
				m_view.ShowDealerObj(false);
			}

		}

		private void _eventShowPokerPoolLightTipCallBack(IEvent evt)
		{
			// Expects [isPlayer, isMustPostPoker] and does no null check, so a missing payload
			// throws.
			object[] data = evt.data as object []; 

			bool isPlayer = (bool)data[0];
			bool isMustPostPoker = (bool)data[1];
			m_view.ShowPokerPoolLightTip(isPlayer, isMustPostPoker);
		}

		private void _eventPlayStarAppearAniCallBack()
		{
			// The returned duration is forwarded so the table state waits for the star animation.
			float time = m_view.PlayStarAppearAni();
			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
		}

		private void _eventShowTablePokerCallBack()
		{
			//显示牌堆
			m_view.ShowPokerPool(true);
			//显示赖子牌区
			m_view.ShowJokerPokerArea(true);
			// The pool, joker area and heap back are shown before the heap appear animation, which
			// is sized by the model's current deck card count.
			m_view.ShowPokerHeapBack(true);
			//显示发牌数量
			int cardNum = _cardModel.DeckCardsNum;
			//显示发牌动画
			float time = m_view.PlayPokerHeapAppearAni(cardNum);
			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
		}

		//摸牌
		private void _eventGetPokerFromDeckCallBack(IEvent evt)
		{
			object[] data = evt.data as object[];
			// Index 2 holds the number of cards left in the deck after the draw.
			int leftCardNum = (int)data[2];
			m_view.ShowPokerHeapLeftCardNum(leftCardNum);
		}

		//设置是否可摸牌
		private void _eventSetDrawPokerEnableCallBack(IEvent evt)
		{
			object[] data = evt.data as object[];
			if (data == null)
				return;
			bool isMyTurn = (bool)data[0];
			// A one-element payload [isMyTurn] enables both piles and lights the pool as not the
			// player's, with no must-post flag. Longer payloads add isPlayer at index 1 and an
			// optional must-post flag at index 2. For example, [true, false, true] lights the heap
			// and shows the pool tip with isPlayerPool false and isMustPostPoker true.
			if (data.Length == 1)
			{
				m_view.SetPokerHeapDrawPokerEnable(isMyTurn);
				m_view.SetPokerPoolDrawPokerEnable(isMyTurn);

				m_view.ShowPokerHeapLightTip(isMyTurn);
				m_view.ShowPokerPoolLightTip(isMyTurn, false);

				return;
			}
			bool isPlayer = (bool)data[1];
			//设置牌堆是否可摸牌
			m_view.SetPokerHeapDrawPokerEnable(isMyTurn);
			//牌池顶部牌允许摸牌
			m_view.SetPokerPoolDrawPokerEnable(isMyTurn);
			m_view.SetPokerPoolTopPokerDrawState(isPlayer);

			// The pool is highlighted as the player's only on the player's own turn; the must-post
			// flag below is likewise masked by isMyTurn.
			bool isPlayerPool = isPlayer && isMyTurn;

			bool isMustPostPoker = false;
			if (data.Length > 2)
			{
				isMustPostPoker = (bool)data[2] && isMyTurn;
			}

			m_view.ShowPokerHeapLightTip(isMyTurn);
			m_view.ShowPokerPoolLightTip(isPlayerPool, isMustPostPoker);

		}

		//洗牌
		private void _eventShuffleCardCallBack(IEvent evt)
		{
			int[] data = evt.data as int[];
			int poolNum = data[0];
			int heapNum = data[1];

			// Expects int[] {pool count, heap count}. The animation is driven by the model's
			// current pool layer index and the heap count.
			int curPokerPoolLayer = m_model.GetCurPokerPoolNumLayer();
			float time = m_view.PlayShuffleCardAni(curPokerPoolLayer, heapNum);
			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
		}

		private void _eventClearPokerPoolViewCallBack()
		{
			m_view.ClearView();
		}

		private void _eventUpdateChipPoolViewCallBack()
		{
		}
		//更新牌池数据
		private void _eventUpdatePokerPoolViewCallBack(IEvent evt)
		{
			// Payload is [top Poker, pool count]. A negative count hides the pool.
			object[] data = evt.data as object[];
			Poker pokerData = data[0] as Poker;
			int pokerPoolNum = (int)data[1];

			if (pokerPoolNum >= 0)
			{
				m_view.ShowPokerPool(true);
				// Maps the count to a stack layer and activates it; for example, a count of 3
				// selects layer index 2. Existing pool cards are cleared before the top card is
				// drawn. The layer can be null if the layer arrays were never set.
				Transform tfPokerPoolNumLayer = m_model.ChangePokerNumLayer(TablePokerType.PokerPool, pokerPoolNum);
				m_view.ClearPokerPoolPoker();
				if (null != pokerData && pokerData.isValid())
				{
					m_view.UpdatePokerPoolView(pokerData, pokerPoolNum, tfPokerPoolNumLayer);
				}

			}
			else
			{
				m_view.ShowPokerPool(false);
			}

		}
		//更新牌堆数据
		private void _eventUpdateDeckViewCallBack(IEvent evt)
		{
			// Payload is [joker Poker, deck count]. The joker area shows only for a valid joker.
			object[] data = evt.data as object[];
			Poker jokerPoker = data[0] as Poker;
			int icardNum = (int)data[1];
			if (null != jokerPoker && jokerPoker.isValid())
			{
				m_view.UpdateJokerPoker(jokerPoker);		
				m_view.ShowJokerPokerArea(true);
			}
			else
			{
				m_view.ShowJokerPokerArea(false);
			}

			if (icardNum > 0)
			{
				m_view.ShowPokerHeapBack(true);
				m_view.ShowPokerHeapLeftCardNum(icardNum);
				// Heap layer is count/10 capped at 4, so 25 cards select layer 2.
				m_model.ChangePokerNumLayer(TablePokerType.PokerHeap, icardNum);
			}
			else
			{
				m_view.ShowPokerHeapBack(false);
			}
		}
		//更新庄家
		private void _eventUpdateDealerCallBack(IEvent evt)
		{
			// The payload is a boxed int seat id.
			int posID = (int)evt.data;
			m_view.UpdateDealerPos(posID);
		}

		//确认庄家
		private void _eventConfirmDeclareCallBack(IEvent evt)
		{	
			object[] data = evt.data as object[];
			if (!CommonTool.JudgeParamNullException(data, "PokerPoolMediator", "_eventConfirmDeclareCallBack"))
				return;
			int lastDealerPosID = (int)data[0];
			int curDealerPosID = (int)data[1];
			float time = 0;
			// The move is animated only if the marker is already visible. Otherwise the marker is
			// placed at the current dealer's seat with zero delay.
			if (m_view.IsDealerObjActive())
			{
				m_view.UpdateDealerPos(lastDealerPosID);
				// The marker is set to the last dealer's seat first, then slides to the current
				// dealer's seat over half a second.
				time = m_view.PlayChangeDealerAnim(curDealerPosID, 0.5f);
			}
			else
			{
				m_view.UpdateDealerPos(curDealerPosID);
			}
			
			
			// Time is 0 when the marker was hidden, so state proceeds at once.
			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
		}
		/// <summary>
		/// 翻底牌动画
		/// </summary>
		private void _eventPlayOpenFirstPoolPokerAniCallBack(IEvent evt)
		{
			Poker pokerData = evt.data as Poker;
			if (null == pokerData)
			{
				// A null card is only logged, and no state event is dispatched.
				TFDebugLog.DebugLog("PokerPoolMediator:_eventPlayOpenFirstPoolPokerAniCallBack,param is null");
				return;
			}
			float time = m_view.FirstCard(pokerData);
			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);		
		}

		/// <summary>
		/// 翻开赖子牌的动画
		/// </summary>
		private void _eventPlayWinerAddChipsAniCallBack(IEvent evt)
		{
			Poker pokerData = evt.data as Poker;
			if (null == pokerData)
			{
				// As with the first pool card, a null payload returns without dispatching a state
				// event.
				TFDebugLog.DebugLog("PokerPoolMediator:_eventPlayWinerAddChipsAniCallBack,param is null");
				return;
			}

			//底牌的动画
			float time = m_view.PlayOpenJokerCardAni(pokerData);

			dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);

		}

	}
}
