/*
 * Drives the rummy guidance poker pool view from dispatcher events: it listens for deal, draw,
 * deck and pool updates, unpacks each event's payload (mostly object arrays read by index), and
 * calls the matching view methods. The injected pool model supplies layer counts and parent
 * transforms, the card model supplies the deck count at deal time, and the table model supplies
 * the last dealer seat. Handlers that start an animation take the duration the view returns and
 * dispatch it as CMD_COMMON_ACTION_STATE, so the table state flow can wait that long. Listeners
 * are attached in OnRegister and detached in OnRemove through one shared method.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;
using Gaple;
using Gaple.Table;
using ObdaVel.Table;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidancePokerPoolMediator : EventMediator
    {
        public RummyGuidancePokerPoolMediator() { }

        [Inject]
        public RummyGuidancePokerPoolView m_view { get; set; }

        [Inject]
        public IPokerPoolModel m_model { get; set; }

        [Inject]
        public ITableCardModel _cardModel { get; set; }

        [Inject]
        public ITableModel TableModel { get; set; }

        /// <summary>
        /// Calls the base first, then attaches the event listeners.
        /// </summary>
        override public void OnRegister()
        {
            base.OnRegister();
            updateListener(true);
        }

        /// <summary>
        /// 移除
        /// </summary>
        override public void OnRemove()
        {
            // Passing false to the shared method detaches exactly the handlers that OnRegister
            // attached, because both calls go through one list of bindings.
            base.OnRemove();
            updateListener(false);
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        private void updateListener(bool toAdd)
        {
            // The toAdd flag decides whether every binding below is added or removed, so the add
            // and remove sets cannot drift apart.
            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_PLAY_OPEN_FIRST_POOL_POKER_ANI, _eventPlayOpenFirstPoolPokerAniCallBack);
            // The joker-creation event is routed to the handler that plays the open-joker-card
            // animation and reports its duration.
            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_PLAY_CREATE_JOKER_POKER_ANI, _eventPlayWinerAddChipsAniCallBack);

            // Dealing cards makes the pool, the joker area and the heap back visible and animates
            // the heap appearing.
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventShowTablePokerCallBack);

            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, _eventSetDrawPokerEnableCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _eventGetPokerFromDeckCallBack);
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI, _eventPlayStarAppearAniCallBack);
            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_SHOW_POKER_POOL_LIGHT_TIP, _eventShowPokerPoolLightTipCallBack);
            
            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_DECK_VIEW, _eventUpdateDeckViewCallBack);
            dispatcher.UpdateListener(toAdd, PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, _eventUpdatePokerPoolViewCallBack);        
            // When the local player applies to change room, the dealer marker is hidden.
            dispatcher.UpdateListener(toAdd, TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM, OnMyselfChangeRoom);
            dispatcher.UpdateListener(toAdd, TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW, _eventClearPokerPoolViewCallBack);
           
        }

        private void _eventPlayDropAniCallBack(IEvent evt)
        {
            // The draw-joker flag is read from index 3 of the payload, and the pool light is
            // removed only when that flag is true.
            object[] datas = evt.data as object[];
            bool isParamError = CommonTool.JudgeParamNullException(datas, "PokerPoolMediator", "_eventPlayDropAniCallBack");
            // The handler continues only when the parameter check returns true.
            if (isParamError == false)
            {
                return;
            }
            bool isDrawJokerCard = (bool)datas[3];
            if (isDrawJokerCard == false)
            {
                return;
            }
            m_view.DespawnPoolPokerLight();
        }

        void OnMyselfChangeRoom(IEvent payload)
        {
            m_view.ShowDealerObj(false);
        }

        private void _eventStandUpCallback(IEvent evt)
        {
            object[] standResult = evt.data as object[];
            if (standResult == null)
            {
                return;
            }
            // The payload is [posId, isMyself]. The dealer marker is hidden if the local player
            // stood up or if the seat matches the last dealer seat.
            int posId = (int)standResult[0];
            bool isMyself = (bool)standResult[1];
            if (isMyself || posId == TableModel.GetLastDealerPosId())
            {
                m_view.ShowDealerObj(false);
            }
        }

        private void _eventShowPokerPoolLightTipCallBack(IEvent evt)
        {
            // The payload is [isShow, canDrawPoker] and is passed straight to the view.
            object[] data = evt.data as object[];
            bool isShow = (bool)data[0];
            bool canDrawPoker = (bool)data[1];
            m_view.ShowPokerPoolLightTip(isShow, canDrawPoker);
        }

        private void _eventPlayStarAppearAniCallBack()
        {
            // The animation duration is forwarded so the table state waits for the star animation
            // to finish.
            float starAniTime = m_view.PlayStarAppearAni();

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, starAniTime);
        }

        private void _eventShowTablePokerCallBack()
        {
            m_view.ShowPokerPool(true);
            m_view.ShowJokerPokerArea(true);
            m_view.ShowPokerHeapBack(true);

            // The current deck count from the card model decides how many cards the heap
            // appearance animation shows.
            int pokerNum = _cardModel.DeckCardsNum;
            float showPokerTime = m_view.PlayPokerHeapAppearAni(pokerNum);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, showPokerTime);
        }

        private void _eventGetPokerFromDeckCallBack(IEvent evt)
        {
            object[] datas = evt.data as object[];
            // Only index 2 of the payload, the number of cards left in the deck, is used here.
            int leftCardNum = (int)datas[2];
            m_view.ShowPokerHeapLeftCardNum(leftCardNum);
        }

        private void _eventSetDrawPokerEnableCallBack(IEvent evt)
        {
            object[] datas = evt.data as object[];
            // Two payload shapes are accepted. A single flag enables or disables both piles and
            // both light tips together. The longer form is [drawEnable, enableWithDrawPoker,
            // optional canDrawIfNot].
            if (datas == null)
            {
                return;
            }
            bool drawPokerEnable = (bool)datas[0];
            if (datas.Length == 1)
            {
                m_view.SetPokerHeapDrawPokerEnable(drawPokerEnable);
                m_view.SetPokerPoolDrawPokerEnable(drawPokerEnable);
                m_view.ShowPokerHeapLightTip(drawPokerEnable);
                m_view.ShowPokerPoolLightTip(drawPokerEnable, false);
                return;
            }

            // For example, [true, false, true] enables drawing on both piles, sets the pool top
            // card's draw state to false, lights the heap, shows no pool light tip, and passes
            // true as the can-draw flag.
            bool enableWithDrawPoker = (bool)datas[1];
            m_view.SetPokerHeapDrawPokerEnable(drawPokerEnable);
            m_view.SetPokerPoolDrawPokerEnable(drawPokerEnable);
            m_view.SetPokerPoolTopPokerDrawState(enableWithDrawPoker);

            // The pool light tip needs both flags. Drawing must be enabled and the top pool card
            // must be drawable.
            bool getPokerPoolLightTip = enableWithDrawPoker && drawPokerEnable;
            bool canDrawPokerIfNotWithDrawPoker = false;
            if (datas.Length > 2)
            {
                // The optional third flag is also ANDed with drawPokerEnable, so [false, true,
                // true] gives false for both values passed to the pool tip.
                canDrawPokerIfNotWithDrawPoker = (bool)datas[2] && drawPokerEnable;
            }
            m_view.ShowPokerHeapLightTip(drawPokerEnable);
            m_view.ShowPokerPoolLightTip(getPokerPoolLightTip, canDrawPokerIfNotWithDrawPoker);
        }

        private void _eventShuffleCardCallBack(IEvent evt)
        {
            // The payload is int[] {posId, pokerNum}. The current layer count from the pool model
            // and the card count drive the shuffle animation, whose duration is then dispatched.
            int[] datas = evt.data as int[];
            int posId = datas[0];
            int pokerNum = datas[1];
            int numLayer = m_model.GetCurPokerPoolNumLayer();
            float shuffleCardAniTime = m_view.PlayShuffleCardAni(numLayer, pokerNum);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, shuffleCardAniTime);
        }

        private void _eventClearPokerPoolViewCallBack()
        {
            m_view.ClearView();
        }

        private void _eventUpdateChipPoolViewCallBack()
        {

        }

        private void _eventUpdatePokerPoolViewCallBack(IEvent evt)
        {
            // The payload is [Poker, pokerNum]. A negative count hides the pool. Zero or more
            // shows it, relayers it and clears the old card.
            object[] datas = evt.data as object[];
            Poker pokerInfo = datas[0] as Poker;
            int pokerNum = (int)datas[1];
            if (pokerNum >= 0)
            {
                m_view.ShowPokerPool(true);
                // The model returns the parent transform for the new layer count, and the top card
                // is placed under it.
                Transform pokerParent = m_model.ChangePokerNumLayer(TablePokerType.PokerPool, pokerNum);
                m_view.ClearPokerPoolPoker();
                // The top card is drawn only when it is present and valid. For example, a count of
                // 0 with a null poker leaves the pool visible but empty.
                if (pokerInfo != null && pokerInfo.isValid())
                {
                    m_view.UpdatePokerPoolView(pokerInfo, pokerNum, pokerParent);
                }
            }
            else
            {
                m_view.ShowPokerPool(false);
            }
        }

        private void _eventUpdateDeckViewCallBack(IEvent evt)
        {
            object[] datas = evt.data as object[];
            // The payload is [joker Poker, deckCardNum]. The joker area is hidden when the joker
            // is missing or invalid.
            Poker jokerPokerInfo = datas[0] as Poker;
            int deckCardNum = (int)datas[1];
            if (jokerPokerInfo != null && jokerPokerInfo.isValid())
            {
                m_view.UpdateJokerPoker(jokerPokerInfo);
                m_view.ShowJokerPokerArea(true);
            }
            else
            {
                m_view.ShowJokerPokerArea(false);
            }
            // With a positive count the heap back, the remaining number and the heap layers are
            // updated. With zero or fewer only the back is hidden, and the layers are left
            // unchanged.
            if (deckCardNum > 0)
            {
                m_view.ShowPokerHeapBack(true);
                m_view.ShowPokerHeapLeftCardNum(deckCardNum);
                m_model.ChangePokerNumLayer(TablePokerType.PokerHeap, deckCardNum);
            }
            else
            {
                m_view.ShowPokerHeapBack(false);
            }
        }

        private void _eventUpdateDealerCallBack(IEvent evt)
        {
            // The payload is a boxed int seat id.
            int posId = (int)evt.data;
            m_view.UpdateDealerPos(posId);
        }

        private void _eventConfirmDeclareCallBack(IEvent evt)
        {
            object[] datas = evt.data as object[];
            bool isParamError = CommonTool.JudgeParamNullException(datas, "PokerPoolMediator", "_eventConfirmDeclareCallBack");
            if (isParamError == false)
            {
                return;
            }

            // The payload is [oldBankerPosId, newBankerPosId]. If the dealer marker is visible, it
            // is moved to the old seat and animated to the new one.
            int oldBankerPosId = (int)datas[0];
            int newBankerPosId = (int)datas[1];
            float changeDeckTime = 0f;
            if (m_view.IsDealerObjActive())
            {
                m_view.UpdateDealerPos(oldBankerPosId);
                changeDeckTime = m_view.PlayChangeDealerAnim(newBankerPosId, 0.5f);
            }
            else
            {
                // With the marker inactive it is placed at the new seat directly, and a zero
                // duration is reported.
                m_view.UpdateDealerPos(newBankerPosId);
            }

            // The duration is dispatched in both branches, so anything waiting on this state
            // always receives a value.
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, changeDeckTime);
        }

        private void _eventPlayOpenFirstPoolPokerAniCallBack(IEvent evt)
        {
            Poker pokerInfo = evt.data as Poker;
            // A missing card is logged and the handler returns without dispatching a duration.
            if (pokerInfo == null)
            {
                TFDebugLog.DebugLog("PokerPoolMediator:_eventPlayOpenFirstPoolPokerAniCallBack,param is null");
                return;
            }
            float WaitTime = m_view.FirstCard(pokerInfo);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, WaitTime);
        }

        private void _eventPlayWinerAddChipsAniCallBack(IEvent evt)
        {
            Poker dealPokerInfo = evt.data as Poker;
            // A missing card is logged and the handler returns without dispatching a duration.
            if (dealPokerInfo == null)
            {
                TFDebugLog.DebugLog("PokerPoolMediator:_eventPlayWinerAddChipsAniCallBack,param is null");
                return;
            }
            // The view plays the open-joker-card animation for this card, and its returned
            // duration is forwarded.
            float waitTime = m_view.PlayOpenJokerCardAni(dealPokerInfo);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, waitTime);
        }
    }
}
