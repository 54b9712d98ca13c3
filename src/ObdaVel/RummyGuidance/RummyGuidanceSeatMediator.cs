/*
 * Connects one seat view of the rummy guidance table to table-wide events. It registers a handler
 * for each seat, hand-card and table event on the shared dispatcher. Most handlers unpack an
 * object[] payload, compare its position id with the view's getSeatPositionId, and drop the event
 * unless they match. A matching event becomes calls on the injected seat view, such as showing a
 * player, countdowns, score, chips, chat or card animations. Handlers that start an animation
 * dispatch the duration the view returns as TableStateEvent.CMD_COMMON_ACTION_STATE, and
 * card-moving handlers ask the pool model for the Transform layer the card lands in.
 */
namespace ObdaVel.RummyGuidance
{
    using DG.Tweening;
    using Gaple;
    using Gaple.Table;
    using System.Collections.Generic;
    using Table.Rummy;
    using ObdaVel.Poker_Card.Rummy;
    using UnityEngine;

    /// <summary>
    /// 牌桌中心——座位Mediator
    /// </summary>
    public class RummyGuidanceSeatMediator : strange.extensions.mediation.impl.EventMediator
    {
        #region properties

        /// <summary>
        /// Seat view this mediator drives; its getSeatPositionId decides which events each filtered
        /// handler accepts.
        /// </summary>
        [Inject]
        public RummyGuidanceSeatView m_view
        {
            get;
            set;
        }

        /// <summary>
        /// Table model used to map this seat's position to a seat id and a user id, and to read the
        /// current players.
        /// </summary>
        [Inject]
        public ITableModel m_model { get; set; }

        /// <summary>
        /// Pool model that supplies the target layers for posted, drawn and thrown cards, and the
        /// pool anchor point.
        /// </summary>
        [Inject]
        public IPokerPoolModel pokermodel { get; set; }

        #endregion properties

        #region public methods

        /// <summary>
        /// Calls the base first, then subscribes, then asks the view to set its position id; all
        /// three happen in this one call, so the id is set by the time OnRegister returns.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            updateListener(true);
            m_view.InitPosId();
        }

        /// <summary>
        /// Unsubscribes through the same updateListener list with false, so every handler added
        /// there is removed here as well.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            updateListener(false);
        }

        #endregion public methods


        #region private methods

        /// <summary>
        /// Adds (toAdd true) or removes (toAdd false) every handler below, and returns without
        /// touching the dispatcher when the view is null. An event must be listed here to be
        /// received at all. Several events share one handler: for example, the three score events
        /// all go to _eventUpdatePlayerScoreCallBack.
        /// </summary>
        private void updateListener(bool toAdd)
        {
            if (null == m_view)
            {
                return;
            }
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SIT_DOWN, _eventSitDownCallback);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_STAND_UP, _eventStandUpCallback);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_ACTIVITE_PLAYER, _evtntActivitePlayerCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _evtntGetPokerFromDeckCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, _evtntGetPokerFromPokerPoolCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_WAIT_POST_POKER, _eventPlayWaitPostPokerCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER, _eventStopWaitPostPokerCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_POST_POKER, _eventPostPokerCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_THROW_POKER_ANI, _eventPlayThrowPokerAniCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_DROP_ANI, _eventPlayDropAniCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SET_TRUSTEE_ROBOT_VISIBLE, _eventPlayIsShowRootCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_UPDATE_PLAYER_SCORE, _eventUpdatePlayerScoreCallBack);
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventHideReadyStateCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.TableCtrlEvent.EVENT_RESET_SEAT_VIEW, _eventResetSeatViewCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, _eventPlayHeadWinnerAniCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_POST_DECLARE_POKER, _postDeclarePoker);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SET_WINNER_DECLARE_FLAG_VISIBLE, _setWinnerDeclareFlagVisablECallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, _eventShowCompleteFlagCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_HIDE_DECLARE_STATUS, _eventHideDeclareStatusCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_WAIT_LOSER_DECLARE_COUNT_DOWN_ANI, _eventPlayWaitLoserDeclardCountDownAniCallBack);
            dispatcher.UpdateListener(toAdd, ObdaVel.Table.TableCtrlEvent.EVENT_CLEAR_SEAT_VIEW, _eventClearSeatCardViewCallBack);
            // Hand-card combination reset and update reuse the score handler, which expects a bare
            // PokerModelCombination as event data, unlike the sort event below.
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, _eventUpdatePlayerScoreCallBack);
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, _eventUpdatePlayerScoreCallBack);
            // Sorting sends an object[] with the combination at HAND_CARD_GET_COMB_INDEX_1, so it
            // needs its own handler.
            dispatcher.UpdateListener(toAdd, HandCardCtrlEvent.EVENT_SORT_HANDCARDS, _eventUpdatePlayerScoreAfterSortHand);
            dispatcher.UpdateListener(toAdd, SeatViewEvent.EVENT_UPDATE_USERINFO, _eventUpdateUserInfoCallBack);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SHOW_FACE, _eventShowFace);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_SHOW_CHAT, _eventShowChat);
            dispatcher.UpdateListener(toAdd, SeatViewEvent.Update_Player_Watch_State, _updateWatchState);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_UPDATE_PLAYER_CHANGE_CHIPS, _updatePlayerChangeChips);
            dispatcher.UpdateListener(toAdd, SeatCtrlEvent.EVENT_PLAY_HEAD_GUIDE_ANIME, OnNotifyPlayHeadGuide);
        }

        /// <summary>
        /// Plays the head guide animation on every seat that receives the event; the payload is
        /// ignored and there is no position filter.
        /// </summary>
        void OnNotifyPlayHeadGuide(strange.extensions.dispatcher.eventdispatcher.api.IEvent ev)
        {
            m_view.PlayHeadGuideAnime();
        }

        /// <summary>
        /// Updates the shown score after a hand sort. The payload must pass JudgeParamNullException
        /// and hold a PokerModelCombination at HAND_CARD_GET_COMB_INDEX_1; no position check is
        /// made.
        /// </summary>
        private void _eventUpdatePlayerScoreAfterSortHand(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] data = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(data, "SeatMediator", "_eventUpdatePlayerScoreAfterSortHand");
            if (!bIsOk)
            {
                return;
            }

            PokerModelCombination comb = data[(int)TableOperationDefine.HAND_CARD_GET_COMB_INDEX_1] as PokerModelCombination;
            if (null == comb)
            {
                return;
            }

            // Negative scores are logged and ignored, leaving the view's score as it was.
            if (comb.Score < 0)
            {
                TFDebugLog.Error("SeatMediator:_eventUpdatePlayerScoreAfterSortHand score is invalid!");
                return;
            }

            // Scores above TABLE_MAX_SCORE are replaced by 80, and the result is written back into
            // the combination itself, so other holders of comb see the new value; a score equal to
            // TABLE_MAX_SCORE is kept.
            comb.Score = (comb.Score > TableDefines.TABLE_MAX_SCORE) ? 80 : comb.Score;

            m_view.UpdatePlayerScore(comb.Score);
        }

        /// <summary>
        /// Payload is position id, new chip total and a bool; only the seat whose position equals
        /// args[0] updates its chips. The unboxing casts need exact types, so an int boxed where a
        /// long is expected throws InvalidCastException.
        /// </summary>
        void _updatePlayerChangeChips(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = (object[])evt.data;
            int seatid = (int)args[0];
            long newChips=(long) args[1];
            bool isWatchProp = (bool)args[2];
            if (m_view.getSeatPositionId() != seatid)
            {
                return;
            }
            m_view.UpdatePlayerChips(newChips);
        }

        /// <summary>
        /// Payload is position id, then a bool; fewer than two items is logged and ignored. The
        /// matching seat shows or hides its head mask.
        /// </summary>
        void _updateWatchState(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = (object[])evt.data;
            if (args.Length < 2)
            {
                TFDebugLog.Error("invalid param length ");
                return;
            }

            int seatid = (int)args[0];
            bool state = (bool)args[1];

            if (m_view.getSeatPositionId() != seatid)
            {
                return;
            }
            m_view.ShowHeadMask(state);
            // Only when position 0 enters the watch state is a tips event also dispatched, with
            // WaitNextRoundOutOfGame and 3.0f; other seats, and leaving the state, send nothing.
            if (state && seatid == 0)
            {
                dispatcher.Dispatch("Update_PlayerInfo_Tips_Event", new object[] { true, PlayerInfoTipsType.WaitNextRoundOutOfGame, 3.0f });
            }
        }

        /// <summary>
        /// Finds this seat's user by mapping position to seat id, then seat id to user id, in the
        /// table model. It updates the view only when that user id equals the payload's; the
        /// payload must be a non-null UserInfo because its userid is read directly.
        /// </summary>
        void _eventUpdateUserInfoCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            UserInfo info = evt.data as UserInfo;
            int mPosId = m_view.getSeatPositionId();
            int mSeatId = m_model.GetSeatIdByPosId(mPosId);
            int mUserId = m_model.GetUserIdBySeatId(mSeatId);
            if (mUserId != info.userid)
            {
                return;
            }
            m_view.UpdateInfo(info);
        }

        /// <summary>
        /// Payload holds the position id and chat text at the SHOWCHAT indexes; only the matching
        /// seat shows the text.
        /// </summary>
        void _eventShowChat(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] param = evt.data as object[];
            int seatId = (int)param[(int)ObdaVel.Table.Rummy.TableOperationDefine.SHOWCHAT_INDEX_0];
            string str = param[(int)ObdaVel.Table.Rummy.TableOperationDefine.SHOWCHAT_INDEX_1] as string;
            if (m_view.getSeatPositionId() != seatId)
            {
                return;
            }
            m_view.Chat(str);
        }

        /// <summary>
        /// Payload holds the position id and face number at the SHOWFACE indexes; only the matching
        /// seat plays the face.
        /// </summary>
        void _eventShowFace(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] param = evt.data as object[];
            int seatId = (int)param[(int)ObdaVel.Table.Rummy.TableOperationDefine.SHOWFACE_INDEX_0];
            int faceNum = (int)param[(int)ObdaVel.Table.Rummy.TableOperationDefine.SHOWFACE_INDEX_1];
            if (m_view.getSeatPositionId() != seatId)
            {
                return;
            }
            m_view.Face(faceNum);
        }

        /// <summary>
        /// Registered as a no-argument listener, so it resets every seat on EVENT_RESET_SEAT_VIEW.
        /// </summary>
        private void _eventResetSeatViewCallBack()
        {
            m_view.ResetSeatView();
        }

        /// <summary>
        /// Runs on EVENT_DEAL_CARDS for every seat, with no position filter, removing the effects
        /// DespawnEfAfterDeclare clears.
        /// </summary>
        private void _eventHideReadyStateCallBack()
        {
            m_view.DespawnEfAfterDeclare();
        }

        //游戏结束时调用
        private void onRcvGameOver()
        {
            // Checks only this GameObject's own active flag (activeSelf), not whether its parents
            // are active.
            if (this.gameObject.activeSelf)
            {
                m_view.DespawnEfAfterDeclare();
            }
        }

        /// <summary>
        /// Same score rules as the sorted-hand handler, but the event data is the combination
        /// itself; any other data type casts to null and is ignored.
        /// </summary>
        private void _eventUpdatePlayerScoreCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            PokerModelCombination comb = evt.data as PokerModelCombination;
            if (null == comb)
            {
                return;
            }

            if (comb.Score < 0)
            {
                TFDebugLog.Error("SeatMediator:_eventUpdatePlayerScoreCallBack score is invalid!");
                return;
            }

            comb.Score = (comb.Score > TableDefines.TABLE_MAX_SCORE) ? 80 : comb.Score;

            m_view.UpdatePlayerScore(comb.Score);
        }

        /// <summary>
        /// Payload is position id and a kick flag; events for other seats, and kicks, are skipped
        /// here. For the matching seat, declare effects are cleared before the stand-up animation,
        /// whose duration is then reported.
        /// </summary>
        private void _eventStandUpCallback(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventStandUpCallback");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[0];
            bool bIsKick = (bool)args[1];
            int posIdTemp = m_view.getSeatPositionId();

            //检查消息过滤
            if (posIdTemp != posId || bIsKick)
            {
                return;
            }

            m_view.DespawnEfAfterDeclare();

            float showTime = m_view.PlayStandUp();
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, showTime);
        }

        /// <summary>
        /// Reads only the position at POST_POKER_ARGS_INDEX_0 and clears declare effects on that
        /// seat.
        /// </summary>
        private void _eventHideDeclareStatusCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            int posId = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_0];
            if (posId != m_view.getSeatPositionId())
            {
                return;
            }
            m_view.DespawnEfAfterDeclare();
        }

        /// <summary>
        /// Null data targets all seats: each seat whose GameObject is active and whose view user is
        /// among m_model.GetPlayers shows the finish flag. Otherwise vars[0] is a position, and
        /// only that seat shows it.
        /// </summary>
        private void _eventShowCompleteFlagCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            int pos = m_view.getSeatPositionId();
            if (null == evt.data)
            {
                Dictionary<int, UserInfo> players = m_model.GetPlayers();
                // Relies on the view holding a UserInfo, since userid is read from it directly.
                int userid = (m_view.GetUserInfo()).userid;
                if (this.gameObject.activeSelf && players.ContainsKey(userid))
                {
                    m_view.ShowFinishFlag();
                }
            }
            else
            {
                object[] vars = evt.data as object[];
                int posId = (int)vars[0];
                if (posId != pos)
                {
                    return;
                }

                m_view.ShowFinishFlag();
            }
        }

        /// <summary>
        /// Only isVisible true acts, calling ShowPlayerWiner(false) on the matching seat; isVisible
        /// false changes nothing.
        /// </summary>
        private void _setWinnerDeclareFlagVisablECallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            int posId = (int)args[0];
            bool isVisible = (bool)args[1];

            if (posId != m_view.getSeatPositionId())
            {
                return;
            }

            if (isVisible)
            {
                m_view.ShowPlayerWiner(false);
            }
        }

        /// <summary>
        /// No-argument listener for EVENT_CLEAR_SEAT_VIEW, applied to every seat.
        /// </summary>
        private void _eventClearSeatCardViewCallBack()
        {
            m_view.ClealView();
        }

        /// <summary>
        /// Plays the declare card post for the matching seat. The initialize flag is read from
        /// POST_POKER_ARGS_INDEX_4, whereas the throw and post handlers read
        /// POST_POKER_ARGS_INDEX_3; initialization payloads skip the animation.
        /// </summary>
        private void _postDeclarePoker(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_postDeclarePoker");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_0];
            Poker poker = args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_1] as Poker;
            bool bIsIntialize = (bool)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_4];

            if (bIsIntialize || posId != m_view.getSeatPositionId())
            {
                return;
            }

            // The weight type picks the layer the card lands in. A null layer is logged and the
            // animation is skipped, so no duration is dispatched.
            int weightType = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_2];
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(weightType);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }

            // The last argument true marks the declare variant; the post and throw handlers pass
            // false.
            float time = m_view.PlayerPostCard(poker, tfPoolNumLayer, posId, true);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Shows or hides the robot flag on the matching seat, using the position and bool in
        /// args[0] and args[1].
        /// </summary>
        private void _eventPlayIsShowRootCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventPlayIsShowRootCallBack");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[0];
            bool isShow = (bool)args[1];
            int tempPosId = m_view.getSeatPositionId();
            if (tempPosId != posId)
            {
                return;
            }

            m_view.ShowRobotFlag(isShow);
        }

        /// <summary>
        /// Starts the wait-for-loser-declare display only for the matching seat, and only while
        /// bInGame reports it in game. Position 0 runs the countdown and passes the time the view
        /// returns to DeclareOverTime; other positions show the thinking state instead.
        /// </summary>
        private void _eventPlayWaitLoserDeclardCountDownAniCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventPlayWaitLoserDeclardCountDownAniCallBack");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[(int)TableOperationDefine.GAME_RESULT_ARGS_INDEX_0];
            float fWaitTime = (float)args[(int)TableOperationDefine.GAME_RESULT_ARGS_INDEX_1];
            int tmpPosId = m_view.getSeatPositionId();

            if (tmpPosId != posId || !m_view.bInGame())
            {
                return;
            }

            if (tmpPosId == 0)
            {
                float fWaitTimeOut = m_view.PlayWaitDeclareCountDown(fWaitTime);
                m_view.DeclareOverTime(fWaitTimeOut);
            }
            else
            {
                m_view.ShowLostOtherPlayerThinking();
            }
        }

        /// <summary>
        /// Plays the winner head animation for the matching seat and reports its duration to the
        /// table state.
        /// </summary>
        private void _eventPlayHeadWinnerAniCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventWinerDeclareCallBack");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[0];
            if (m_view.getSeatPositionId() != posId)
            {
                return;
            }
            float showTime = m_view.ShowPlayerWiner(true);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, showTime);
        }

        /// <summary>
        /// Marks the matching seat as dropped. Drop chips are shown only when the payload has a
        /// third item: {pos, x} shows the mask alone, while {pos, x, 500L} also sets the text to
        /// 500.
        /// </summary>
        private void _eventPlayDropAniCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            int posId = (int)args[0];

            int posIdTemp = m_view.getSeatPositionId();

            if (posIdTemp != posId)
            {
                return;
            }

            if (args.Length > 2)
            {
                long dropChips = (long)args[2];
                m_view.SetTextDropChips(dropChips);
            }
            m_view.ShowHeadDropMask(true);
        }

        /// <summary>
        /// Handles a thrown card. It uses the same payload layout as EVENT_POST_POKER and skips
        /// initialization or other seats. It then fetches the layer for the weight type, plays the
        /// card and reports the duration.
        /// </summary>
        private void _eventPlayThrowPokerAniCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventPlayThrowPokerAniCallBack");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_0];
            Poker poker = args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_1] as Poker;
            int weightType = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_2];
            bool bInitialize = (bool)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_3];
            if (bInitialize || m_view.getSeatPositionId() != posId)
            {
                return;
            }
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(weightType);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("SeatMediator:_eventPlayThrowPokerAniCallBack,tfPoolNumLayer is null");
                return;
            }

            float time = m_view.PlayerPostCard(poker, tfPoolNumLayer, posId, false);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Same steps as the throw handler, except that it stops the wait countdown first.
        /// </summary>
        private void _eventPostPokerCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventPostPokerCallBack");
            if (!bIsOk)
            {
                return;
            }
            int posId = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_0];
            Poker poker = args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_1] as Poker;
            int weightType = (int)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_2];
            bool bInitialize = (bool)args[(int)TableOperationDefine.POST_POKER_ARGS_INDEX_3];

            // Runs before the position check, so every seat stops its countdown when any player
            // posts, not only the poster.
            m_view.StopWaitPostCountdown();

            if (m_view.getSeatPositionId() != posId || bInitialize)
            {
                return;
            }
            Transform tfPoolNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker(weightType);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
                return;
            }

            float time = m_view.PlayerPostCard(poker, tfPoolNumLayer, posId, false);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Stops both the post countdown and the declare overtime on every seat; the data is
        /// ignored.
        /// </summary>
        private void _eventStopWaitPostPokerCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            m_view.StopWaitPostCountdown();
            m_view.KillDeclareOverTime();
        }

        /// <summary>
        /// Starts the post-card countdown with the float in args[1], on the matching seat only.
        /// </summary>
        private void _eventPlayWaitPostPokerCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventPlayWaitPostPokerCallBack");

            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[0];
            float fWaitTime = (float)args[1];

            if (m_view.getSeatPositionId() != posId)
            {
                return;
            }

            m_view.PlayWaitPostCardCountdown(fWaitTime);
        }

        /// <summary>
        /// Animates a player taking the pool card. The payload carries the position, the taken
        /// card, the thrown card, the weight type and a skip-animation flag, at the POKER_POOL
        /// indexes.
        /// </summary>
        private void _evtntGetPokerFromPokerPoolCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            //Poker->摸牌
            //Poker->抛牌
            //bool->不需要播放动画
            object[] args = evt.data as object[];
            int posId = (int)args[(int)TableOperationDefine.POKER_POOL_ARGS_INDEX_0];
            Poker weightPoker = args[(int)TableOperationDefine.POKER_POOL_ARGS_INDEX_1] as Poker;
            Poker throwPoker = args[(int)TableOperationDefine.POKER_POOL_ARGS_INDEX_2] as Poker;
            int weightType = (int)args[(int)TableOperationDefine.POKER_POOL_ARGS_INDEX_3];
            bool isDisablePlayAni = (bool)args[(int)TableOperationDefine.POKER_POOL_ARGS_INDEX_4];
            int posIdTemp = m_view.getSeatPositionId();

            // A null thrown card is logged before the position filter, so every seat that receives
            // such an event logs it.
            if (null == throwPoker)
            {
                TFDebugLog.Error("SeatMediator:_evtntGetPokerFromPokerPoolCallBack,param is null");
                return;
            }

            if (posIdTemp != posId || isDisablePlayAni)
            {
                return;
            }
            // Without a pool anchor nothing happens, and no duration is dispatched.
            Transform tfPoolPoint = pokermodel.GetPokerPoolPoint();
            if (null == tfPoolPoint)
            {
                return;
            }

            //销毁牌池中的牌
            PokerScripts[] oldPokerScript = tfPoolPoint.GetComponentsInChildren<PokerScripts>();
            // Every card UI already under the pool point is destroyed through PokerFactory before
            // the layer is changed and the new animation starts.
            for (int i = 0; i < oldPokerScript.Length; i++)
            {
                PokerFactory.Instance.DestroyCardUI(oldPokerScript[i].gameObject);
            }

            // ChangePokerNumLayer with PokerPool picks the pool layer for this weight type.
            Transform tfPoolNumLayer = pokermodel.ChangePokerNumLayer(TablePokerType.PokerPool, weightType);
            if (null == tfPoolNumLayer)
            {
                TFDebugLog.Error("SeatMediator:_evtntGetPokerFromPokerPoolCallBack,tfPoolNumLayer is null");
                return;
            }

            float time = m_view.OthersGetPokerFromPorkPool(weightPoker, throwPoker, tfPoolNumLayer);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Animates a draw from the deck for the matching seat unless animation is disabled, using
        /// the heap layer for the weight type, and reports the duration. Unlike the pool handler,
        /// it destroys no existing cards.
        /// </summary>
        private void _evtntGetPokerFromDeckCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            //Poker->用于生成摸牌的牌
            //int->权重
            //bool->不需要播放动画
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_evtntGetPokerFromDeckCallBack");
            if (!bIsOk)
            {
                return;
            }
            int posId = (int)args[(int)TableOperationDefine.HEAP_ARGS_INDEX_0];
            Poker weightPoker = args[(int)TableOperationDefine.HEAP_ARGS_INDEX_1] as Poker;
            int weightType = (int)args[(int)TableOperationDefine.HEAP_ARGS_INDEX_2];
            bool isDisablePlayAni = (bool)args[(int)TableOperationDefine.HEAP_ARGS_INDEX_3];
            int posIdTemp = m_view.getSeatPositionId();
            if (posIdTemp != posId || isDisablePlayAni)
            {
                return;
            }

            Transform tfHeapNumLayer = pokermodel.ChangePokerNumLayer(TablePokerType.PokerHeap, weightType);
            if (null == tfHeapNumLayer)
            {
                TFDebugLog.Error("SeatMediator:_evtntGetPokerFromDeckCallBack,tfHeapNumLayer is null");
                return;
            }
            float time = m_view.OthersGetPokerFromDeck(weightPoker, posId, tfHeapNumLayer);
            dispatcher.Dispatch(TableStateEvent.CMD_COMMON_ACTION_STATE, time);
        }

        /// <summary>
        /// Activates a player's turn. Every seat stops its post countdown first. The matching seat
        /// plays the tip sound only if it is position 0, and starts a head countdown only for a
        /// positive time, so 0 or less shows none.
        /// </summary>
        private void _evtntActivitePlayerCallBack(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_evtntActivitePlayerCallBack");
            if (!bIsOk)
            {
                return;
            }

            int posId = (int)args[0];
            float coutnDown = (float)args[1];

            m_view.StopWaitPostCountdown();

            if (m_view.getSeatPositionId() != posId)
            {
                return;
            }

            if (posId == 0)
            {
                AudioManager.Instance.SoundPlay(AudioType.Table_PostPokerTip);
            }

            if (coutnDown > 0)
            {
                m_view.PlayHeadCountdown(coutnDown);
            }
        }

        /// <summary>
        /// Payload index 0 is the position, 1 the UserInfo and 5 the animation flag; other indexes
        /// are not read here.
        /// </summary>
        private void _eventSitDownCallback(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            object[] args = evt.data as object[];
            bool bIsOk = Gaple.Table.CommonTool.JudgeParamNullException(args, "SeatMediator", "_eventSitDownCallback");
            if (!bIsOk)
            {
                return;
            }
            int posId = (int)args[0];
            UserInfo info = args[1] as UserInfo;
            bool needAni = (bool)args[5];
            float sitdownTime = 0;


            if (posId != m_view.getSeatPositionId())
            {
                return;
            }
            // Shows the seat, fills in its info and clears the robot flag before any animation
            // starts.
            m_view.ShowPlayer(true);
            m_view.UpdateInfo(info);
            m_view.ShowRobotFlag(false);
            // With animation, ResetPlayerState waits for the sit-down duration: a returned 0.5
            // makes a DOTween sequence call it 0.5 seconds later. Without animation it runs at
            // once. Its argument is true only for position 0.
            if (needAni)
            {
                if (posId == 0)
                {
                    sitdownTime = m_view.PlayMySelfSitDown();
                }
                else
                {
                    sitdownTime = m_view.PlayOtherSitDown();
                }
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(sitdownTime).AppendCallback(delegate ()
                {
                    m_view.ResetPlayerState(0 == posId);
                });

            }
            else
            {
                m_view.ResetPlayerState(0 == posId);
            }
        }

        /// <summary>
        /// Uses the same position-to-seat-to-user mapping as _eventUpdateUserInfoCallBack, updating
        /// the view only when the user ids match.
        /// </summary>
        void _UpdateUserinfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            UserInfo info = payload.data as UserInfo;

            //检查消息过滤
            int mPosId = m_view.getSeatPositionId();
            int mSeatId = m_model.GetSeatIdByPosId(mPosId);
            int mUserId = m_model.GetUserIdBySeatId(mSeatId);
            if (mUserId == info.userid)
            {
                m_view.UpdateInfo(info);
            }
        }
        
        #endregion private methods
    }
}
