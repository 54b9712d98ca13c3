/*
 * Connects the local player's hand-card view to table events. On registration it subscribes to
 * hand-card, seat, button and table events. Each handler unpacks the event data, looks up any
 * transform it needs from the injected pool, card or player models, and calls one view method.
 * Most animation handlers then dispatch TableStateEvent.CMD_COMMON_ACTION_STATE with the duration
 * the view returned. Object-array payloads are read by fixed index. Handlers stop early when the
 * null check fails, a show flag is false, or a required transform or card is missing.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using ObdaVel.Poker_Card.Rummy;
using UnityEngine.Events;
using Gaple;
using Gaple.Table;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel;



namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// Strange IoC mediator for HandCardView. Its handlers receive either no arguments or the
    /// IEvent whose data carries the payload.
    /// </summary>
    public class HandCardMediator : EventMediator
    {

        /// <summary>
        /// The view driven by every handler. The drag-to-post flow is also heard on this view's own
        /// dispatcher.
        /// </summary>
        [Inject]
        public HandCardView m_view
        {
            get;
            set;
        }



        /// <summary>
        /// Supplies the number-layer transforms that animations fly cards toward, and the pool
        /// anchor whose card UIs are cleared when a card is taken from the pool.
        /// </summary>
        [Inject]
        public IPokerPoolModel pokermodel
        {
            get;
            set;
        }

        [Inject]
        public IPokerPoolModel m_model
        {
            get;
            set;
        }

        /// <summary>
        /// Read only for the current pool card count when the player drags a card out to post it.
        /// </summary>
        [Inject]
        public ITableCardModel _cardModel
        {
            get;
            set;
        }

        /// <summary>
        /// Gates the reset and update handlers so they only touch the hand while IsMyselfPlaying is
        /// true.
        /// </summary>
        [Inject]
        public ITableState m_tableState
        {
            get;
            set;
        }

        /// <summary>
        /// Source of the seat transforms that the view stores for later animations.
        /// </summary>
        [Inject]
        public IPlayerInfoMgr m_playerInfoModel
        {
            get;
            set;
        }



        /// <summary>
        /// Listeners are attached after base registration and detached in OnRemove, both through
        /// the same list. A handler added only to one side would stay attached or never be heard.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            updateListeners(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            updateListeners(false);
        }

        /// <summary>
        /// True adds and false removes every listener below. Keep additions symmetrical by editing
        /// only this list.
        /// </summary>
        private void updateListeners(bool value)
        {
            // The only listener on the view's dispatcher. It receives the card the player dragged
            // out of the hand. All others listen on the context dispatcher.
            m_view.dispatcher.UpdateListener(value, HandCardView.POST_DRAG_CARD, _viewPostCardCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_GET_PLAYER_TRANSFORM_INFO, _eventGetPlayerTransformInfoCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventDealCardCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_POST_POKER, _eventPostPokerCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_PLAY_THROW_POKER_ANI, _eventPlayThrowPokerAniCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_PLAY_DROP_ANI, _eventPlayDropAniCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _evtntGetPokerFromDeckCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, _eventGetPokerFromPokerPoolCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_POST_DECLARE_POKER, _postDeclarePoker);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, _eventSetPostHandCardEnableCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI, _eventPlayStarAppearAniCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLEAR_HANDCARD_MODEL_COMB, _eventClearHandCardLable);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SORT_HANDCARDS, _eventSortHandCards);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_HADNCARD_AREA_LIGHT_TIP, _eventShowHandCardAreaLightTipCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLICK_DISCARD_BTN, _eventClickDiscardBtnCallBack);
            dispatcher.UpdateListener(value, TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW, _eventClearHandCardViewCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, _eventResetHandCardsCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, _eventUpdateHandCardModelCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_DROP_STATE, _eventUpdateHandCardDropStateCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_STOP_POST_POKER_ANI, _eventStopPostPokerAniCallBack);
            dispatcher.UpdateListener(value, ButtonCtrlEvent.EVENT_CLICK_GROUP_BTN, _eventGroupBtnClick);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_CARD_USER_GROUP, _eventGroupShow);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_ENABLE_OPERATE_HAND_POKER, _eventEnableOperateHandPokerCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_HAND_CARD_GROUP_LIGHT, _eventShowHandCardGroupLightCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLEAR_HAND_CARD_GROUP_LIGHT, _eventClearHandCardGroupLightCallBack);
        }

        /// <summary>
        /// Removes the group highlight effects that ShowHandCardGroupLight created.
        /// </summary>
        private void _eventClearHandCardGroupLightCallBack()
        {
            m_view.DespawnHandCardGroupLight();
        }

        /// <summary>
        /// The data is cast with as, so a payload that is not a List&lt;int&gt; reaches the view as
        /// null.
        /// </summary>
        private void _eventShowHandCardGroupLightCallBack(IEvent evt)
        {
            List<int> gameGroup = evt.data as List<int>;
            m_view.ShowHandCardGroupLight(gameGroup);
        }

        private void _eventEnableOperateHandPokerCallBack(IEvent evt)
        {
            // An unboxing cast, so the payload must be a boxed bool; anything else throws
            // InvalidCastException.
            bool enble = (bool)evt.data;         
            m_view.ShowHandPokerMask(enble);
        }

        /// <summary>
        /// Applies a combination chosen by the user. Old tips are cleared before the hand is
        /// rebuilt, then the group button is hidden by dispatching false.
        /// </summary>
        private void _eventGroupShow(IEvent evt)
        {
            PokerModelCombination tsTank = evt.data as PokerModelCombination;
            m_view.ClearGroupTips();
            m_view.ResetHandcards(tsTank);
            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, false);
        }

        /// <summary>
        /// Hands grouping to the view in response to the group button.
        /// </summary>
        private void _eventGroupBtnClick()
        {
            m_view.ProUserGroup();
        }

        private void OnShowGuideOutCardEfx(IEvent evt)
        {
            m_view.ShowOutCardArrow((bool)evt.data);
        }

        /// <summary>
        /// The discard button reuses the view's double-click handler, so both gestures take the
        /// same discard path.
        /// </summary>
        private void _eventClickDiscardBtnCallBack()
        {  
            m_view.DoubleClickEvent();
        }
          

        private void _eventStopPostPokerAniCallBack()
        {
            m_view.StopPostPokerAni();
        }

        private void _eventUpdateHandCardDropStateCallBack()
        {
            m_view.UpdateSelfDropState();
        }

        private void _eventShowHandCardAreaLightTipCallBack(IEvent evt)
        {
            bool showTip = (bool)evt.data;
            m_view.ShowHandPokerAreaLightTip(showTip);
        }

        /// <summary>
        /// Copies the seat transforms from the player info model into the view. This must happen
        /// before any animation that needs them.
        /// </summary>
        private void _eventGetPlayerTransformInfoCallBack()
        {
            Transform[] infos = m_playerInfoModel.GetPlayerTransformInfo();
            m_view.StorePlayerTransformInfo(infos);
        }


        /// <summary>
        /// Expects an object array whose element 1 is the sorted PokerModelCombination; element 0
        /// is not read here.
        /// </summary>
        private void _eventSortHandCards(IEvent evt)
        {
            object[] args = evt.data as object[];

            // CommonTool reports true when the arguments are usable, so a false result ends the
            // handler.
            bool isnull = CommonTool.JudgeParamNullException(args, "HandCardMediator", "_eventSortHandCards");
            if (!isnull)
            {
                return;
            }

            PokerModelCombination combin = args[1] as PokerModelCombination;
            if (combin == null)
                return;
            m_view.ClearGroupTips();
            float time = m_view.ResetHandcards(combin);
            // Adds a 0.2 s margin to the reset time, e.g. a 0.5 s reset reports 0.7 s.
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time + 0.2f);
            // Re-enables the collate button 0.25 s after sorting starts, however long the reset
            // itself takes.
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.25f).AppendCallback(() =>
            {
                m_view.EnableCollatBtnClickEvent(true);
            });
            // Runs at once, before the delayed button callback fires.
            m_view._despawnHandPokerLight();
        }


        /// <summary>
        /// Clears only the group tips; the cards themselves stay as they are.
        /// </summary>
        private void _eventClearHandCardLable()
        {
            m_view.ClearGroupTips();
        }


        /// <summary>
        /// The returned animation length is forwarded as the action duration.
        /// </summary>
        private void _eventPlayStarAppearAniCallBack()
        {
            float time=m_view.PlayStarAppearAni();
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Handles the card the player dragged out. The card flies to the pool number layer for the
        /// count after it is added.
        /// </summary>
        private void _viewPostCardCallBack(IEvent evt)
        {
            Poker mPostPoker = evt.data as Poker;
            if (mPostPoker == null)
                return;
            // Asks for the layer one past the current pool count. For example, 5 cards in the pool
            // selects layer 6.
            int pokerNumLayerIdx = _cardModel.GetPoolPokerNum();
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(pokerNumLayerIdx+1);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }
            // False is passed as the third argument to the view's post animation.
            float time = m_view.PlayMySelfPostPokerAni(mPostPoker, tfPoolNumLayer, false);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }


        /// <summary>
        /// Turns the view's current post-card state on or off from a boxed bool payload.
        /// </summary>
        private void _eventSetPostHandCardEnableCallBack(IEvent evt)
        {
            bool isEnable = (bool)evt.data;
            m_view.SetCurPostPokerState(isEnable);
        }

        /// <summary>
        /// Rebuilds the hand from the given combination. It ignores the event when the local player
        /// is not in the hand or the payload is not a PokerModelCombination.
        /// </summary>
        private void _eventResetHandCardsCallBack(IEvent evt)
        {
            if (!m_tableState.IsMyselfPlaying)
            {
                return;
            }
            PokerModelCombination combin = evt.data as PokerModelCombination;
            if (combin == null)
                return;

            m_view.ClearGroupTips();
            m_view.ResetHandcards(combin);
        }

        /// <summary>
        /// Applies a new combination at the lowest cost. When the view reports the same card
        /// layout, only the group tips are refreshed. Otherwise the whole hand is reset.
        /// </summary>
        private void _eventUpdateHandCardModelCallBack(IEvent evt)
        {
            if (!m_tableState.IsMyselfPlaying)
            {
                return;
            }
            PokerModelCombination combin = evt.data as PokerModelCombination;
            if (combin == null)
            {
                return;
            }

            m_view.ClearGroupTips();

            for (int i = 0; i < combin.ModelGroups.Count; i++)
            {
                List<Poker> cardList = combin.ModelGroups[i].Cards;
                PokerModelType type = combin.ModelGroups[i].Type;
                string debugInfo = string.Empty;
                for (int j = 0; j < cardList.Count; j++)
                {
                    debugInfo += string.Format(" {0} {1} ", cardList[j].m_color.ToString(), cardList[j].m_point.ToString());
                }
                debugInfo = string.Format("Group {0},{1} type:{2}", i.ToString(), debugInfo, type.ToString());
     
            }

            // CheckPokerModelComb decides between the light tip update and the full reset below.
            bool isSame = m_view.CheckPokerModelComb(combin);
            if (isSame)
            {
                m_view.UpdateGroupModelTips(combin);
                return;
            }

            m_view.ResetHandcards(combin);
        }

        /// <summary>
        /// Empties the hand-card view in response to the table clear event.
        /// </summary>
        private void _eventClearHandCardViewCallBack()
        {
            m_view.ClearView();
        }

        /// <summary>
        /// Payload layout: [0] winPos, [2] pool card count, [3] myPos, [4] isHis flag. Only events
        /// with isHis set are animated here.
        /// </summary>
        private void _postDeclarePoker(IEvent evt)
        {
            object[] orgs = evt.data as object[];
            bool isnull = CommonTool.JudgeParamNullException(orgs, "HandCardMediator", "_postDeclarePoker");
            if (!isnull)
            {
                return;
            }

            bool isHis = (bool)orgs[4];
            if (!isHis)
            {
                return;
            }

            int winPos = (int)orgs[0];
            int pokerNum = (int)orgs[2];
            // Uses the count from the payload as is, unlike the drag post, which adds one to the
            // model's count.
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(pokerNum);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_postDeclarePoker,tfPoolNumLayer is null");
                return;
            }
            int myPos =(int) orgs[3];
            // The view animates the declare post from myPos toward the pool layer and returns its
            // length.
            float animationTime=m_view.MyselfWinnerPostDeclarePoker(myPos, tfPoolNumLayer);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, animationTime);
        }

        /// <summary>
        /// Payload layout: [0] seat, [1] card being thrown, [2] current top pool card, [3] new pool
        /// count, [4] show flag.
        /// </summary>
        private void _eventGetPokerFromPokerPoolCallBack(IEvent evt)
        {
            object[] resultArr = evt.data as object[];

            int selfPos =(int) resultArr[0];
            Poker curThrowPoker = resultArr[1] as Poker;
            Poker curTopPoker =resultArr[2] as Poker;

            int newPokerNum =(int) resultArr[3];

            bool isShow =(bool) resultArr[4];

            // A missing top card is logged and stops the handler before the show flag is checked.
            if (curTopPoker == null)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromPokerPoolCallBack,m_poolTopPoker is null");
                return;
            }

            if (!isShow)
                return;

            Transform goPool = pokermodel.GetPokerPoolPoint();
            if (null == goPool)
                return;
            // Every card UI under the pool anchor is returned to PokerFactory before the pool's
            // number layer changes.
            PokerScripts[] cardUiScripts= goPool.GetComponentsInChildren<PokerScripts>();
            for (int i = 0; i < cardUiScripts.Length; i++)
            {
                PokerFactory.Instance.DestroyCardUI(cardUiScripts[i].gameObject);
            }

            // Switches the pool's number layer to the new count; the returned transform is where
            // the animation runs.
            Transform goNum =pokermodel.ChangePokerNumLayer(TablePokerType.PokerPool, newPokerNum);
            if (null == goNum)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromPokerPoolCallBack,tfAniOthersGetCard is null");
                return;
            }
            // Group highlights are removed before the card moves into the hand.
            m_view.DespawnHandCardGroupLight();
            float animationTime=m_view.MyselfGetPokerFromPorkPool(curThrowPoker, curTopPoker, goNum);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, animationTime);
        }

        /// <summary>
        /// Payload layout: [0] seat, [1] drawn card, [2] remaining deck count, [3] show flag.
        /// </summary>
        private void _evtntGetPokerFromDeckCallBack(IEvent evt)
            {
                object[] resultArr = evt.data as object[];

                bool isnull = CommonTool.JudgeParamNullException(resultArr, "HandCardMediator", "_evtntGetPokerFromDeckCallBack");
                if (!isnull)
                {
                    return;
                }
                
                int selfPos = (int)resultArr[0];
                Poker mGotPoker = resultArr[1] as Poker;
                int pokerNum = (int)resultArr[2];

                bool isShow =(bool) resultArr[3];

                // The show flag is checked before the null card check, so a hidden draw with no
                // card returns silently.
                if (!isShow)
                    return;
                if (null == mGotPoker)
                {
                    TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromDeckCallBack,m_gotPoker is null");
                    return;
                }
                // Updates the deck's number layer to the remaining count and animates the draw
                // toward that transform.
                Transform tfNum =pokermodel.ChangePokerNumLayer(TablePokerType.PokerHeap, pokerNum);
                if (null == tfNum)
                {
                    TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromDeckCallBack,goDeck is null");
                    return;
                }
                m_view.DespawnHandCardGroupLight();
                float animationTime= m_view.MyselfGetPokerFromDeck(mGotPoker, tfNum);

                dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, animationTime);
            }
            
            /// <summary>
            /// Plays the local player's drop animation, then leaves the room once it ends. Only
            /// element 3, the show flag, is read.
            /// </summary>
            private void _eventPlayDropAniCallBack(IEvent evt)
                {
                    object[] args = evt.data as object[];

                    bool isnull = CommonTool.JudgeParamNullException(args, "HandCardMediator", "_eventPlayDropAniCallBack");
                    if (!isnull)
                    {
                        return;
                    }

                    
                    bool isShow = (bool)args[3];
                    if (!isShow)
                        return;
                    float time=m_view.PlaySelfDropAni();
                    dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);

                    // Quitting is delayed by the animation length. For example, a 1.2 s drop
                    // dispatches CMD_QUIT_ROOM 1.2 s later.
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendInterval(time)
                        .AppendCallback(
                        () =>
                        {
                            dispatcher.Dispatch(HandCardCtrlEvent.CMD_QUIT_ROOM);
                        });
                }
        
                /// <summary>
                /// Payload layout: [0] seat, [1] card thrown during a drop, [2] pool count, [3]
                /// show flag. The card flies to the number layer for that count.
                /// </summary>
                private void _eventPlayThrowPokerAniCallBack(IEvent evt)
                {
                    object[] resultArr = evt.data as object[];

                    bool isnull = CommonTool.JudgeParamNullException(resultArr, "HandCardMediator", "_eventPlayThrowPokerAniCallBack");
                    if (!isnull)
                    {
                        return;
                    }

                    int selfPos = (int)resultArr[0];
                    Poker curPoker = resultArr[1] as Poker;
                    int pokerNum =(int) resultArr[2];
                    bool isShow = (bool)resultArr[3];
                    if (!isShow)
                        return;
                    Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(pokerNum);
                    if (null == tfPoolNumLayer)
                    {
                        TFDebugLog.Error("HandCardMediator:_eventPlayThrowPokerAniCallBack,tfPoolNumLayer is null");
                        return;
                    }
                    float time= m_view.PlayMyDropThrowPoker(curPoker, tfPoolNumLayer);
                    dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
                }

        /// <summary>
        /// Same payload layout as the throw handler, but it plays the trustee post animation for
        /// the local player's card.
        /// </summary>
        private void _eventPostPokerCallBack(IEvent evt)
        {
            object[] resultArr = evt.data as object[];

            bool isnull = CommonTool.JudgeParamNullException(resultArr, "HandCardMediator", "_eventPostPokerCallBack");
            if (!isnull)
            {
                return;
            }

            int pokerNum = (int)resultArr[2];
            bool isShow = (bool)resultArr[3];
            if (!isShow)
                return;
            Poker curPoker = resultArr[1] as Poker;
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(pokerNum);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }
       
            float time=m_view.PlayMySelfTrusteePostPokerAni(curPoker, tfPoolNumLayer);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }




        /// <summary>
        /// Deals the list in element 0 into the hand and reports the dealing time as the action
        /// duration.
        /// </summary>
        private void _eventDealCardCallBack(IEvent evt)
        {
            object[] resultArr = evt.data as object[];

            bool isnull = CommonTool.JudgeParamNullException(resultArr, "HandCardMediator", "_eventDealCardCallBack");
            if (!isnull)
            {
                return;
            }
            // Also stops on an empty array. A non-List<Poker> element 0 still reaches DealCard as
            // null.
            if (resultArr.Length < 1)
            {
                return;
            }
            List<Poker> mheris = resultArr[0] as List<Poker>;

            float deallingInterval = m_view.DealCard(mheris);

            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, deallingInterval);
        }
        
    }
}
