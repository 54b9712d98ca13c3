/*
 * Connects the rummy guidance hand-card view to table events, turning dispatched game events into
 * view animations and table-state updates. Each handler unpacks the event payload, usually an
 * object array read by fixed index, checks it, and calls one view method. When that view method
 * returns an animation length in seconds, the handler passes it on as
 * TableStateEvent.CMD_COMMON_ACTION_STATE. Listeners are added on register and removed on remove
 * through the same method, so the subscription lists match. Card pool and heap positions come from
 * the poker pool model, the pool count from the table card model, and playing state from the table
 * state.
 */
using Gaple;
using Gaple.Table;
using GG_GameMsg;
using DG.Tweening;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using ObdaVel.Table;
using ObdaVel.Table.Rummy;
using ObdaVel.Poker_Card.Rummy;
using System.Collections.Generic;

namespace ObdaVel.RummyGuidance
{
    /// <summary>
    /// Mediator whose handlers keep no state of their own between events; all card and layout state
    /// lives in the injected view and models.
    /// </summary>
    public class RummyGuidanceHandCardMediator : EventMediator
    {
        #region 注入参数

        /// <summary>
        /// View this mediator drives; its own dispatcher is the source of the drag-to-post event.
        /// </summary>
        [Inject]
        public RummyGuidanceHandCardView m_view{ set; get; }

        /// <summary>
        /// Gives the pool and heap transforms that the post, throw, declare and draw animations fly
        /// cards to or from.
        /// </summary>
        [Inject]
        public IPokerPoolModel pokermodel{ set; get; }

        /// <summary>
        /// Read only for the current pool card count when the local player posts a dragged card.
        /// </summary>
        [Inject]
        public ITableCardModel _cardModel { set; get; }

        /// <summary>
        /// Gates the reset and update handlers so they act only while the local player is playing.
        /// </summary>
        [Inject]
        public ITableState m_tableState { set; get; }

        public override void OnRegister()
        {
            // Base registration runs first, so the injected view and dispatcher are in place
            // before listeners are added.
            base.OnRegister();
            updateListeners(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Removes exactly the listeners added on register, because both calls go through
            // updateListeners with the flag flipped.
            updateListeners(false);
        }

        #endregion

        #region test

        /// <summary>
        /// Pressing the 0 key builds one group of 14 cards, each with color 1 and point 1, and lays
        /// it out as the hand.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                PokerModelCombination modelComb = new PokerModelCombination();
                int startIndex = 0;
                int count = 0;

                PokerModelGroup group2 = new PokerModelGroup();

                // With startIndex 0 the loop runs i from 0 to 13; count reaches 14 on the last
                // pass, so the group is added once and the break ends the loop.
                for (int i = 0 + startIndex; i < (14 + startIndex); i++)
                {
                    Poker poker = new Poker();
                    poker.m_color = 1;
                    poker.m_point = 1;
                    group2.Cards.Add(poker);

                    count++;
                    if (count >= 14)
                    {
                        modelComb.ModelGroups.Add(group2);
                        break;
                    }
                }

                // Group tips are cleared before the reset so old group tips are not left over the
                // new layout, the same order the event handlers use.
                m_view.ClearGroupTips();
                m_view.ResetHandcards(modelComb);
            }
        }

        #endregion

        #region 注册事件

        /// <summary>
        /// True adds and false removes every listener, so registration and removal use one list and
        /// cannot fall out of step.
        /// </summary>
        private void updateListeners(bool value)
        {
            // This one listens on the view's own dispatcher, because the drag-to-post action is
            // raised by the view; all the others come through the mediator's dispatcher.
            m_view.dispatcher.UpdateListener(value, HandCardView.POST_DRAG_CARD, _viewPostCardCallBack);
            //基本的发牌和出牌事件
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_GET_PLAYER_TRANSFORM_INFO, _eventGetPlayerTransformInfoCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventDealCardCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_POST_POKER, _eventPostPokerCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_PLAY_THROW_POKER_ANI, _eventPlayThrowPokerAniCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_PLAY_DROP_ANI, _eventPlayDropAniCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _evtntGetPokerFromDeckCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, _eventGetPokerFromPokerPoolCallBack);
            dispatcher.UpdateListener(value, SeatCtrlEvent.EVENT_POST_DECLARE_POKER, _postDeclarePoker);

            /*************新加事件**************/
            //可以抛出牌
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, _eventSetPostHandCardEnableCallBack);
            //提示
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI, _eventPlayStarAppearAniCallBack);
            //清除所有提示
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLEAR_HANDCARD_MODEL_COMB, _eventClearHandCardLable);
            //整理牌
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SORT_HANDCARDS, _eventSortHandCards);
            //手牌区域外点击亮光提示
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_HADNCARD_AREA_LIGHT_TIP, _eventShowHandCardAreaLightTipCallBack);
            //点击“出牌” 按键
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLICK_DISCARD_BTN, _eventClickDiscardBtnCallBack);
            //清楚牌型
            dispatcher.UpdateListener(value, TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW, _eventClearHandCardViewCallBack);
            //刷新牌型
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, _eventResetHandCardsCallBack);
            //更新牌型
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, _eventUpdateHandCardModelCallBack);
            //更新
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_DROP_STATE, _eventUpdateHandCardDropStateCallBack);
            //停止抛牌动画
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_STOP_POST_POKER_ANI, _eventStopPostPokerAniCallBack);
            //组牌按钮点击事件
            dispatcher.UpdateListener(value, ButtonCtrlEvent.EVENT_CLICK_GROUP_BTN, _eventGroupBtnClick);

            //收到成组信息
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_CARD_USER_GROUP, _eventGroupShow);
            //extra
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_ENABLE_OPERATE_HAND_POKER, _eventEnableOperateHandPokerCallBack);
            // The group light pair takes a list of card indexes to light and a clear call with no
            // data.
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_SHOW_HAND_CARD_GROUP_LIGHT, _eventShowHandCardGroupLightCallBack);
            dispatcher.UpdateListener(value, HandCardCtrlEvent.EVENT_CLEAR_HAND_CARD_GROUP_LIGHT, _eventClearHandCardGroupLightCallBack);
        }

        #endregion


        #region 事件回调

        private void _eventClearHandCardGroupLightCallBack()
        {
            m_view.DespawnHandCardGroupLight();
        }

        /// <summary>
        /// The payload is read with a cast that yields null for anything but a list of ints, and
        /// that value goes straight to the view.
        /// </summary>
        private void _eventShowHandCardGroupLightCallBack(IEvent evt)
        {
            List<int> index_list = evt.data as List<int>;

            m_view.ShowHandCardGroupLight(index_list);
        }

        private void _eventEnableOperateHandPokerCallBack(IEvent evt)
        {
            // Unboxing cast: the payload must be a boxed bool; other data throws
            // InvalidCastException.
            bool bEnable = (bool)evt.data;
            m_view.ShowHandPokerMask(bEnable);
        }

        /// <summary>
        /// 收到成组消息
        /// </summary>
        /// <param name="evt"></param>
        private void _eventGroupShow(IEvent evt)
        {
            // The payload is the full group layout for the hand; after redrawing it, the group
            // button is hidden with a false flag.
            PokerModelCombination comb = evt.data as PokerModelCombination;
            m_view.ClearGroupTips();
            m_view.ResetHandcards(comb);
            dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, false);

        }

        private void _eventGroupBtnClick()
        {
            // Hands grouping to the view, which carries it out on its current hand state.
            m_view.ProUserGroup();
        }

        /// <summary>
        /// 显示出牌箭头
        /// </summary>
        /// <param name="evt"></param>
        private void OnShowGuideOutCardEfx(IEvent evt)
        {
            m_view.ShowOutCardArrow((bool)evt.data);
        }


        /// <summary>
        /// 点击出牌
        /// </summary>
        private void _eventClickDiscardBtnCallBack()
        {
            m_view.DoubleClickEvent();
        }

        /// <summary>
        /// 停止播放抛牌动画
        /// </summary>
        private void _eventStopPostPokerAniCallBack()
        {
            m_view.StopPostPokerAni();
        }

        /// <summary>
        /// 更新掉线状态
        /// </summary>
        private void _eventUpdateHandCardDropStateCallBack()
        {
            m_view.UpdateSelfDropState();
        }

        /// <summary>
        /// 显示手牌区域亮光提示
        /// </summary>
        /// <param name="evt"></param>
        private void _eventShowHandCardAreaLightTipCallBack(IEvent evt)
        {
            // The bool payload turns the light tip around the hand area on or off.
            bool areLightTip = (bool)evt.data;
            m_view.ShowHandPokerAreaLightTip(areLightTip);
        }

        /// <summary>
        /// 位置重置后，获得位置信息，刷新设置
        /// </summary>
        private void _eventGetPlayerTransformInfoCallBack()
        {

        }

        /// <summary>
        /// 整理手牌
        /// </summary>
        /// <param name="evt"></param>
        private void _eventSortHandCards(IEvent evt)
        {
            // The payload is an object array; only index 1 is read, as the new layout.
            object[] data = evt.data as object[];
            // The handler goes on only when the helper returns true; it gets the handler name for
            // its message.
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_eventSortHandCards");
            if (!bNeedCallBack)
            {
                return;
            }

            // A missing or wrongly typed layout is ignored without error.
            PokerModelCombination comb = data[1] as PokerModelCombination;
            if (comb == null)
            {
                return;
            }
            m_view.ClearGroupTips();
            // ResetHandcards returns how long the re-layout animation runs; the action state below
            // is held 0.2 seconds past it, so 0.5 becomes 0.7.
            float duration = m_view.ResetHandcards(comb);

            /***收到强制登录消息时，当前状态会被别的动作状态覆盖***/
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, duration + 0.2f);

            //理牌动画播放完毕需要恢复切换布局按钮点击事件
            Sequence seq = DOTween.Sequence();
            // The layout switch button is turned back on 0.25 seconds later through a DOTween
            // sequence, not at once.
            seq.AppendInterval(0.25f).AppendCallback(() =>
            {
                m_view.EnableCollatBtnClickEvent(true);
            });
            // Any hand card highlight is cleared in the same call, as the sort animation starts.
            m_view._despawnHandPokerLight();
        }

        /// <summary>
        /// 清除提示
        /// </summary>
        private void _eventClearHandCardLable()
        {
            m_view.ClearGroupTips();
        }

        /// <summary>
        /// 播放提示
        /// </summary>
        private void _eventPlayStarAppearAniCallBack()
        {
            // The star animation length is passed on, so the table stays in an action state while
            // the tip plays.
            float aniTime = m_view.PlayStarAppearAni();
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }

        /// <summary>
        /// view抛牌
        /// </summary>
        /// <param name="evt"></param>
        private void _viewPostCardCallBack(IEvent evt)
        {
            // Raised by the view when the local player drags a card out; a null or non-Poker
            // payload is ignored.
            Poker mPoker = evt.data as Poker;
            if (mPoker == null)
            {
                return;
            }
            int iPokerNum = _cardModel.GetPoolPokerNum();
            // The layer is looked up for the pool count after the post, the current count plus
            // one: a pool of 5 asks for layer 6.
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(iPokerNum + 1);
            // With no target layer nothing is dispatched or animated, and the error is logged.
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }
            /*
             * 对应游戏逻辑，本地手牌也由1发GGK_S_PlayCard消息，发出本地手牌的PlayCard消息
             * 与其他玩家一致处理
             */
            GG_PokerCard pokerCard = new GG_PokerCard();
            pokerCard.color = mPoker.m_color;
            pokerCard.point = mPoker.m_point;
            // Dispatches the card as seat 0 with a GG_PokerCard holding only color and point, then
            // plays the local animation toward the pool layer with false as its last argument.
            dispatcher.Dispatch(RummyGuidanceEvent.CMD_OTHER_POST_POKER, new object[] { (int)0, pokerCard });
            float aniTime = m_view.PlayMySelfPostPokerAni(mPoker, tfPoolNumLayer, false);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }

        /// <summary>
        /// 设置当前能否抛牌状态
        /// </summary>
        /// <param name="evt"></param>
        private void _eventSetPostHandCardEnableCallBack(IEvent evt)
        {
            bool post = (bool)evt.data;
            // The bool payload sets whether the view lets the player post a card now.
            m_view.SetCurPostPokerState(post);
        }

        /// <summary>
        /// 重置牌型
        /// </summary>
        /// <param name="evt"></param>
        private void _eventResetHandCardsCallBack(IEvent evt)
        {
            // Layout resets are ignored unless the local player is playing, as are null or wrongly
            // typed payloads.
            if (!m_tableState.IsMyselfPlaying) { return; }
            PokerModelCombination comb = evt.data as PokerModelCombination;
            if (comb == null)
            {
                return;
            }
            m_view.ClearGroupTips();
            m_view.ResetHandcards(comb);
        }

        /// <summary>
        /// update guide desk
        /// </summary>
        /// <param name="evt"></param>
        private void _eventUpdateHandCardModelCallBack(IEvent evt)
        {
            // Same playing-state and null guard as the reset handler.
            if (!m_tableState.IsMyselfPlaying) { return; }
            PokerModelCombination comb = evt.data as PokerModelCombination;
            if (comb == null)
            {
                return;
            }
            m_view.ClearGroupTips();
            // Builds a text line per group from each card's color and point and the group type;
            // the string is not used after this loop.
            for (int i = 0; i < comb.ModelGroups.Count; i++)
            {
                List<Poker> pokers = comb.ModelGroups[i].Cards;
                PokerModelType type = comb.ModelGroups[i].Type;
                string str1 = string.Empty;
                for (int j = 0; j < pokers.Count; j++)
                {
                    str1 = str1 + string.Format(" {0} {1} ", pokers[j].m_color.ToString(), pokers[j].m_point.ToString());
                }
                str1 = string.Format("Group {0},{1} type:{2}", i.ToString(), str1, type.ToString());
            }
            // If the view says the new layout fits the cards it already shows, only the group tips
            // are redrawn; if not, the whole hand is re-laid from the layout.
            bool canUpdate = m_view.CheckPokerModelComb(comb);
            if (!canUpdate)
            {
                m_view.ResetHandcards(comb);
            }
            else
            {
                m_view.UpdateGroupModelTips(comb);
            }
        }

        /// <summary>
        /// 清除牌型
        /// </summary>
        private void _eventClearHandCardViewCallBack()
        {
            // Clears the whole hand view; ClearGroupTips, by contrast, removes only the tips.
            m_view.ClearView();

        }

        /// <summary>
        /// 最后一手牌摊牌
        /// </summary>
        /// <param name="evt"></param>
        private void _postDeclarePoker(IEvent evt)
        {
            // Layout: 0 winner id, 2 draw type for the pool layer, 3 card count, 4 whether to play
            // it; index 1 is not read.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_postDeclarePoker");
            if (!bNeedCallBack)
            {
                return;
            }
            /*
             * 判断是否是最后弃牌者甩牌
             */
            bool bNeedDone = (bool)data[4];
            // When the flag at index 4 is false nothing is animated and no action state is sent.
            if (!bNeedDone)
            {
                return;
            }
            // The winner id is read but not used in what follows.
            int iWinnerID = (int)data[0];
            int drawCardtype = (int)data[2];

            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(drawCardtype);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_postDeclarePoker,tfPoolNumLayer is null");
                return;
            }

            int iPokersNum = (int)data[3];

            // The view animates the given number of cards into the pool layer and returns the
            // time, which is passed on as the action state.
            float aniTime = m_view.MyselfWinnerPostDeclarePoker(iPokersNum, tfPoolNumLayer);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }

        /// <summary>
        /// 从牌池中获取扑克后
        /// </summary>
        /// <param name="evt"></param>
        private void _eventGetPokerFromPokerPoolCallBack(IEvent evt)
        {
            // Layout: 0 player id, 1 card taken, 2 top card of the pool, 3 pool count, 4 whether
            // to play it; the array is used without the null helper the other handlers call.
            object[] data = evt.data as object[];
            int iPlayerID = (int)data[0];
            Poker getPoker = data[1] as Poker;
            Poker mTopPokerPool = data[2] as Poker;
            int iPokersNum = (int)data[3];
            bool bNeedDone = (bool)data[4];

            // A missing pool top card is logged and stops the handler before the play flag is
            // checked.
            if (mTopPokerPool == null)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromPokerPoolCallBack,m_poolTopPoker is null");
                return;
            }

            if (!bNeedDone)
            {
                return;
            }

            Transform tfPokerPoolPoint = pokermodel.GetPokerPoolPoint();
            if (null == tfPokerPoolPoint)
            {
                return;
            }
            // Every card UI under the pool point is destroyed before the layer change and
            // animation, so the old pool cards are gone before the taken card is animated.
            PokerScripts[] pokerScripts = tfPokerPoolPoint.GetComponentsInChildren<PokerScripts>();
            for (int i = 0; i < pokerScripts.Length; i++)
            {
                PokerFactory.Instance.DestroyCardUI(pokerScripts[i].gameObject);
            }

            // The pool count layer is changed to the new count, and the transform it returns is
            // where the animation starts.
            Transform tfAniOthersGetCard = pokermodel.ChangePokerNumLayer(TablePokerType.PokerPool, iPokersNum);
            if (null == tfAniOthersGetCard)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromPokerPoolCallBack,tfAniOthersGetCard is null");
                return;
            }
            // Group lights are cleared before the new card enters the hand, as in the deck draw
            // handler.
            m_view.DespawnHandCardGroupLight();

            float aniTime = m_view.MyselfGetPokerFromPorkPool(getPoker, mTopPokerPool, tfAniOthersGetCard);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }

        /// <summary>
        /// 从牌堆中获取扑克后
        /// </summary>
        /// <param name="evt"></param>
        private void _evtntGetPokerFromDeckCallBack(IEvent evt)
        {
            // Layout: 0 player id, 1 card drawn, 2 heap count, 3 whether to play it.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_evtntGetPokerFromDeckCallBack");
            if (!bNeedCallBack)
            {
                return;
            }
            int iPlayerID = (int)data[0];
            Poker mPoker = data[1] as Poker;
            int iPokersNum = (int)data[2];
            bool bNeedDone = (bool)data[3];
            // The flag is checked before the card, so a null card is logged only when the
            // animation was to play.
            if (!bNeedDone)
            {
                return;
            }
            if (mPoker == null)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromDeckCallBack,m_gotPoker is null");
                return;
            }

            // The heap count layer is updated to the new count, and the returned transform is
            // where the draw animation starts.
            Transform goDeck = pokermodel.ChangePokerNumLayer(TablePokerType.PokerHeap, iPokersNum);
            if (null == goDeck)
            {
                TFDebugLog.Error("HandCardMediator:_evtntGetPokerFromDeckCallBack,goDeck is null");
                return;
            }

            m_view.DespawnHandCardGroupLight();
            float aniTime = m_view.MyselfGetPokerFromDeck(mPoker, goDeck);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);


        }

        /// <summary>
        /// 播放弃牌动画
        /// </summary>
        private void _eventPlayDropAniCallBack(IEvent evt)
        {
            // Only index 3 is read, the flag that says whether the drop should animate.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_eventPlayDropAniCallBack");
            if (!bNeedCallBack)
            {
                return;
            }
            bool bNeedPlayAni = (bool)data[3];
            if (!bNeedPlayAni)
            {
                return;
            }

            // The drop animation time is used twice: as the action state, and as the delay before
            // the quit-room command.
            float aniTime = m_view.PlaySelfDropAni();
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
            Sequence seq = DOTween.Sequence();
            // CMD_QUIT_ROOM goes out only when the interval ends, so the room is left after the
            // drop animation and not during it.
            seq.AppendInterval(aniTime).AppendCallback(() =>
            {
                dispatcher.Dispatch(HandCardCtrlEvent.CMD_QUIT_ROOM);
            });
        }

        /// <summary>
        /// 播放第1个玩家的甩牌
        /// </summary>
        /// <param name="evt"></param>
        private void _eventPlayThrowPokerAniCallBack(IEvent evt)
        {
            // Layout: 0 player id, 1 card thrown, 2 pool count used for the target layer, 3
            // whether to play it.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_eventPlayThrowPokerAniCallBack");
            if (!bNeedCallBack)
            {
                return;
            }
            int iPlayerID = (int)data[0];
            Poker mPoker = data[1] as Poker;
            int iPokersNum = (int)data[2];
            bool bNeedPlayAni = (bool)data[3];
            if (!bNeedPlayAni)
            {
                return;
            }
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(iPokersNum);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPlayThrowPokerAniCallBack,tfPoolNumLayer is null");
                return;
            }

            // The thrown card is animated to the layer for the given pool count, and the time is
            // passed on as the action state.
            float aniTime = m_view.PlayMyDropThrowPoker(mPoker, tfPoolNumLayer);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }

        /// <summary>
        /// 抛牌
        /// </summary>
        /// <param name="evt"></param>
        private void _eventPostPokerCallBack(IEvent evt)
        {
            // Layout: 1 card, 2 draw type for the pool layer lookup, 3 whether to play it; the
            // card is read only after the flag check.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_eventPostPokerCallBack");
            if (!bNeedCallBack)
            {
                return;
            }
            int drawCardType = (int)data[2];
            bool bNeedPlayAni = (bool)data[3];
            if (!bNeedPlayAni)
            {
                return;
            }
            Poker mPoker = data[1] as Poker;
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(drawCardType);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }
            // Plays the auto-play post animation for the local hand, unlike the drag path, which
            // uses PlayMySelfPostPokerAni.
            float aniTime = m_view.PlayMySelfTrusteePostPokerAni(mPoker, tfPoolNumLayer);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }


        /// <summary>
        /// 手牌角色发牌
        /// </summary>
        /// <param name="evt"></param>
        private void _eventDealCardCallBack(IEvent evt)
        {
            // The null helper runs first; the length check then makes sure index 0 exists before
            // it is read.
            object[] data = evt.data as object[];
            bool bNeedCallBack = CommonTool.JudgeParamNullException(data, "HandCardMediator", "_eventDealCardCallBack");
            if (!bNeedCallBack)
            {
                return;
            }

            if (data.Length < 1)
            {
                return;
            }
            // Cards come as a list at index 0; any other type reaches DealCard as null.
            List<Poker> mCards = data[0] as List<Poker>;
            float aniTime = m_view.DealCard(mCards);
            // The table is held in an action state for the deal animation's length.
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
        }


        #endregion
    }
}
