/*
 * Mediator that connects one Rummy table seat view to table, hand-card and gift events. Every seat
 * mediator hears every event. Most handlers unpack a positional object[] payload, compare its seat
 * position with m_view.getSeatPositionId() and return unless they match, so only the addressed
 * seat reacts. Handlers that start an animation take the duration returned by the view and
 * dispatch it as a table-state command, so the table state can wait for the animation to end. Gift
 * handlers match by user id instead of position. Listeners are added in OnRegister and removed in
 * OnRemove through one shared list.
 */
using DG.Tweening;
using Gaple;
using Gaple.Table;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using ObdaVel.BagSystem;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Personal;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Public;
using UnityEngine;

namespace ObdaVel.Table.Rummy
{
	/// <summary>
	/// Seat position 0 is handled as the local player's seat throughout: sit-down, turn sound,
	/// watch tips and the declare countdown all branch on it.
	/// </summary>
	public class SeatMediator : EventMediator
	{
		public SeatMediator ()
		{
		}

		/// <summary>
		/// The seat view that every handler drives; its position id is the filter for almost all
		/// events.
		/// </summary>
		[Inject]
		public SeatView m_view{ get; set; }
		[Inject]
		public ITableModel m_model{ get; set; }
		[Inject]
		public ITableState tableState { get; set; }
		[Inject]
		public IPlayerInfoMgr m_playerInfoModel{ get; set;}
		/// <summary>
		/// Supplies the pool and deck transforms that card animations fly to or from.
		/// </summary>
		[Inject]
		public IPokerPoolModel pokermodel{ get; set; }
		[Inject]
		public IGiftStoreModel m_giftStoreModel { get; set; }
		[Inject]
		public IUserGiftsModel m_gift_model{ get; set; }

		/// <summary>
		/// The base class is registered before the listeners are added. InitPosId runs on the view
		/// once per registration.
		/// </summary>
		override public void OnRegister ()
		{
			base.OnRegister ();
			updateListener (true);
			m_view.InitPosId ();
		}

		/// <summary>
		/// Removes the same listeners that OnRegister added, so a removed seat no longer reacts to
		/// table events.
		/// </summary>
		override public void OnRemove ()
		{
			base.OnRemove ();
			updateListener (false);
		}

		/// <summary>
		/// One list serves both add and remove through the toAdd flag, so registration and removal
		/// cannot drift apart. If the view was not injected, nothing is added or removed.
		/// </summary>
		private void updateListener (bool toAdd)
		{
			if (null == m_view) {
				return;
			}
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SIT_DOWN, _eventSitDownCallback);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_STAND_UP, _eventStandUpCallback);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVTNT_ACTIVITE_PLAYER, _evtntActivitePlayerCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, _evtntGetPokerFromDeckCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, _evtntGetPokerFromPokerPoolCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_WAIT_POST_POKER, _eventPlayWaitPostPokerCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER, _eventStopWaitPostPokerCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_POST_POKER, _eventPostPokerCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_THROW_POKER_ANI, _eventPlayThrowPokerAniCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_DROP_ANI, _eventPlayDropAniCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SET_TRUSTEE_ROBOT_VISIBLE, _eventPlayIsShowRootCallBack);
			// Dealing cards reuses the handler that clears declare effects, so leftover effects
			// from the last round go away when a new deal starts.
			dispatcher.UpdateListener (toAdd, HandCardCtrlEvent.EVENT_DEAL_CARDS, _eventHideReadyStateCallBack);
			dispatcher.UpdateListener (toAdd, TableCtrlEvent.EVENT_RESET_SEAT_VIEW, _eventResetSeatViewCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, _eventPlayHeadWinnerAniCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_POST_DECLARE_POKER, _postDeclarePoker);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SET_WINNER_DECLARE_FLAG_VISIBLE, _setWinnerDeclareFlagVisablECallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, _eventShowCompleteFlagCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_HIDE_DECLARE_STATUS, _eventHideDeclareStatusCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_WAIT_LOSER_DECLARE_COUNT_DOWN_ANI, _eventPlayWaitLoserDeclardCountDownAniCallBack);
			dispatcher.UpdateListener (toAdd, TableCtrlEvent.EVENT_CLEAR_SEAT_VIEW, _eventClearSeatCardViewCallBack);
			// Reset and update of the hand combination share one handler, which expects the
			// PokerModelCombination itself as payload. Sort-hands on the next lines sends an
			// object[] instead.
			dispatcher.UpdateListener (toAdd, HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, _eventUpdatePlayerScoreCallBack);
			dispatcher.UpdateListener (toAdd, HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, _eventUpdatePlayerScoreCallBack);
			dispatcher.UpdateListener (toAdd, HandCardCtrlEvent.EVENT_SORT_HANDCARDS, _eventUpdatePlayerScoreAfterSortHand);
			dispatcher.UpdateListener (toAdd, SeatViewEvent.EVENT_UPDATE_USERINFO, _eventUpdateUserInfoCallBack);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SHOW_FACE, _eventShowFace);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_SHOW_CHAT, _eventShowChat);
			dispatcher.UpdateListener (toAdd, SeatViewEvent.Update_Player_Watch_State, _updateWatchState);
			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_UPDATE_PLAYER_CHANGE_CHIPS, _updatePlayerChangeChips);

			dispatcher.UpdateListener (toAdd, SeatCtrlEvent.EVENT_PLAY_HEAD_GUIDE_ANIME, OnNotifyPlayHeadGuide);

			//gift
			dispatcher.UpdateListener (toAdd, GiftStoreEvent.Event_Refresh_My_Gift_View, updateShowSelfGift);
			dispatcher.UpdateListener (toAdd, TablePlayerInfoDlgEvent.Event_Query_PlayerInfo_Parse_Finish, updateShowAllUsersGift);
			dispatcher.UpdateListener (toAdd, GiftStoreEvent.Event_Apply_Player_Change_Gift, applyPlayerChangeGift);
			dispatcher.UpdateListener (toAdd, GiftStoreEvent.Event_Send_Gift_Fly_Anim_Finished, applyPlayerSendGift);
		}
	
	
		void OnNotifyPlayHeadGuide (IEvent ev)
		{
			m_view.PlayHeadGuideAnime ();
		}

		/// <summary>
		/// The payload is an object[] with the combination at index 1. There is no seat filter, so
		/// every seat mediator that receives the event updates its own view. A negative score is
		/// logged and ignored. A score above TableDefines.TABLE_MAX_SCORE is replaced by that
		/// maximum, both in the shared combination object and on screen.
		/// </summary>
		private void _eventUpdatePlayerScoreAfterSortHand (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventUpdatePlayerScoreAfterSortHand");
			if (!judgeExp) {
				return;
			}
			PokerModelCombination pmcomb = param [1] as PokerModelCombination;
			if (null == pmcomb) {
				return;
			}
			if (pmcomb.Score < 0) {
				TFDebugLog.Error ("SeatMediator:_eventUpdatePlayerScoreAfterSortHand score is invalid!");
				return;
			}
			pmcomb.Score = pmcomb.Score > TableDefines.TABLE_MAX_SCORE ? TableDefines.TABLE_MAX_SCORE : pmcomb.Score;
			m_view.UpdatePlayerScore (pmcomb.Score);
		}

		/// <summary>
		/// Payload is [seatPosition, chips, flag]. The casts unbox, so index 1 must hold a boxed
		/// long: a boxed int there throws InvalidCastException.
		/// </summary>
		private void _updatePlayerChangeChips (IEvent evt)
		{
			object[] param = evt.data as object[];
			int seatId = (int)param [0];
			long chips = (long)param [1];
			bool showChangeChips = (bool)param [2];
			if (m_view.getSeatPositionId () != seatId) {
				return;
			}
			m_view.UpdatePlayerChips (chips);
		}

		/// <summary>
		/// Payload is [seatPosition, isInGame]; fewer than two entries is logged and ignored. The
		/// head mask follows isInGame. Only the local seat (position 0) with isInGame true also
		/// raises the player-info tip, passing a tip type and a float through unchanged.
		/// </summary>
		private void _updateWatchState (IEvent evt)
		{
			object[] param = evt.data as object[];
			if (param.Length < 2) {
				TFDebugLog.Error ("invalid param length ");
				return;
			}
			int seatPos = (int)param [0];
			bool isInGame = (bool)param [1];
			if (m_view.getSeatPositionId () != seatPos) {
				return;
			}
			m_view.ShowHeadMask (isInGame);
			if (isInGame == true && seatPos == 0) {
				dispatcher.Dispatch ("Update_PlayerInfo_Tips_Event", new object[]{ true, PlayerInfoTipsType.WaitNextRoundOutOfGame, 3.0f });
			}
		}

		/// <summary>
		/// The view's position is mapped to a seat id and then to a user id through the table
		/// model. The view refreshes only when that user id equals the one in the incoming
		/// UserInfo.
		/// </summary>
		private void _eventUpdateUserInfoCallBack (IEvent evt)
		{
			UserInfo userInfo = evt.data as UserInfo;
			int sitPosId = m_view.getSeatPositionId ();

			int seatId = m_model.GetSeatIdByPosId (sitPosId);
			int userid = m_model.GetUserIdBySeatId (seatId);
			if (userid != userInfo.userid)
				return;
			m_view.UpdateInfo (userInfo);
		}

		/// <summary>
		/// Payload is [seatPosition, text]; only the matching seat shows the chat bubble.
		/// </summary>
		private void _eventShowChat (IEvent evt)
		{
			object[] param = evt.data as object[];
			int seatId = (int)param [0];
			string content = param [1] as string;
			if (m_view.getSeatPositionId () != seatId) {
				return;
			}
			m_view.Chat (content);
		}

		/// <summary>
		/// Payload is [seatPosition, faceValue]; only the matching seat plays the face.
		/// </summary>
		private void _eventShowFace (IEvent evt)
		{
			object[] param = evt.data as object[];
			int seatId = (int)param [0];
			int faceValue = (int)param [1];
			if (m_view.getSeatPositionId () == seatId) {
				m_view.Face (faceValue);
			}
		}

		/// <summary>
		/// No payload or seat filter: every seat resets its view.
		/// </summary>
		private void _eventResetSeatViewCallBack ()
		{
			m_view.ResetSeatView ();
		}

		/// <summary>
		/// Also bound to the deal-cards event, so all seats clear declare effects at each deal.
		/// </summary>
		private void _eventHideReadyStateCallBack ()
		{
			m_view.DespawnEfAfterDeclare ();
		}

		/// <summary>
		/// Clears declare effects only while this seat's GameObject is active.
		/// </summary>
		private void onRcvGameOver ()
		{
			if (this.gameObject.activeSelf) {
				m_view.DespawnEfAfterDeclare ();
			}
		}

		/// <summary>
		/// Same clamp and negative-score rule as the sort variant above, but the payload is the
		/// combination itself, with no array around it.
		/// </summary>
		private void _eventUpdatePlayerScoreCallBack (IEvent evt)
		{
			PokerModelCombination pmcomb = evt.data as PokerModelCombination;
			if (null == pmcomb) {
				return;
			}
			if (pmcomb.Score < 0) {
				TFDebugLog.Error ("SeatMediator:_eventUpdatePlayerScoreCallBack score is invalid!");
				return;
			}
			pmcomb.Score = pmcomb.Score > TableDefines.TABLE_MAX_SCORE ? TableDefines.TABLE_MAX_SCORE : pmcomb.Score;
			m_view.UpdatePlayerScore (pmcomb.Score);
		}

		/// <summary>
		/// Payload is [seatPosition, isInRound]. A seat whose player takes part in the current
		/// round is not animated standing up. Otherwise effects are cleared and the stand-up
		/// animation length is reported so the table state can wait for it.
		/// </summary>
		private void _eventStandUpCallback (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventStandUpCallback");
			if (!judgeExp) {
				return;
			}
			int posId = (int)param [0];
			bool isInRound = (bool)param [1]; //当前局是否参与游戏
			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != posId || isInRound) {
				return;
			}
			m_view.DespawnEfAfterDeclare ();
			float delayTime = m_view.PlayStandUp ();
			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, delayTime);
		}

		/// <summary>
		/// Payload is [seatPosition]; only that seat clears its declare effects.
		/// </summary>
		private void _eventHideDeclareStatusCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			int posId = (int)param [0];
			int sitPosId = m_view.getSeatPositionId ();
			if (posId != sitPosId) {
				return;
			}
			m_view.DespawnEfAfterDeclare ();
		}

		/// <summary>
		/// A null payload is the broadcast form. Each active seat whose view user id is a key in
		/// the model's player dictionary shows the finish flag. An object[] payload targets the
		/// single seat at index 0.
		/// </summary>
		private void _eventShowCompleteFlagCallBack (IEvent evt)
		{
			int sitPosId = m_view.getSeatPositionId ();
			if (null == evt.data) {
				Dictionary<int, UserInfo> m_players = m_model.GetPlayers ();
				int selfUserId = m_view.GetUserInfo ().userid;
				if (gameObject.activeSelf && m_players.ContainsKey (selfUserId)) {
					m_view.ShowFinishFlag ();
				}
			} else {
				object[] param = evt.data as object[];
				int posId = (int)param [0];
				if (posId != sitPosId) {
					return;
				}
				m_view.ShowFinishFlag ();
			}
		}

		/// <summary>
		/// Payload is [seatPosition, isVisible]. When isVisible is false nothing changes. When it
		/// is true, ShowPlayerWiner is called with false, while the head-winner handler below calls
		/// it with true and uses its duration.
		/// </summary>
		private void _setWinnerDeclareFlagVisablECallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			int posId = (int)param [0];
			bool isVisible = (bool)param [1];
			int sitPosId = m_view.getSeatPositionId ();
			if (posId != sitPosId) {
				return;
			}
			if (isVisible) {
				m_view.ShowPlayerWiner (false);
			}
		}

		private void _eventClearSeatCardViewCallBack ()
		{
			m_view.ClealView ();
		}

		/// <summary>
		/// Payload layout: 0 seat position, 1 card, 2 pool count, 4 reconnect flag. During
		/// reconnect the animation is skipped. Otherwise the card flies to the pool layer for the
		/// given count, with the last PlayerPostCard argument set to true. Only here is it true;
		/// the other post paths pass false.
		/// </summary>
		private void _postDeclarePoker (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_postDeclarePoker");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			Poker poker = param [1] as Poker;
			bool isReconnected = (bool)param [4];
			if (isReconnected || seatId != m_view.getSeatPositionId ()) {
				return;
			}
			int number = (int)param [2];
			Transform pokerNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker (number);
			if (null == pokerNumLayer) {
				TFDebugLog.Error ("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
				return;
			}
			float aniTime = m_view.PlayerPostCard (poker, pokerNumLayer, seatId, true);
			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
		}

		/// <summary>
		/// Payload is [seatPosition, flag]; the matching seat shows or hides its trustee robot icon
		/// according to the flag.
		/// </summary>
		private void _eventPlayIsShowRootCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventPlayIsShowRootCallBack");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			bool isInGame = (bool)param [1];
			
			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != seatId) {
				return;
			}
			m_view.ShowRobotFlag (isInGame);
		}

		/// <summary>
		/// Payload is [seatPosition, remainingTime], and only a seat whose view is in game reacts.
		/// The local seat starts a countdown bounded by the configured WaitLoserDeclareTime and
		/// passes the remaining time returned by the view on to DeclareOverTime. Other seats show a
		/// thinking indicator instead.
		/// </summary>
		private void _eventPlayWaitLoserDeclardCountDownAniCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventPlayWaitLoserDeclardCountDownAniCallBack");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			float leftTime = (float)param [1];

			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != seatId || !m_view.bInGame ()) {
				return;
			}
			if (sitPosId == 0) {
				float realLeftTime = m_view.PlayWaitDeclareCountDown (leftTime, m_model.GetTimeConfig ().WaitLoserDeclareTime);
				m_view.DeclareOverTime (realLeftTime);
			} else {
				m_view.ShowLostOtherPlayerThinking ();
			}
		}

		/// <summary>
		/// Payload is [seatPosition]. The winner badge animation length is dispatched as the common
		/// action duration.
		/// </summary>
		private void _eventPlayHeadWinnerAniCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventWinerDeclareCallBack");
			if (!judgeExp) {
				return;
			}
			int posId = (int)param [0];
			if (m_view.getSeatPositionId () != posId) {
				return;
			}
			//头像播放胜利标识
			float delayTime = m_view.ShowPlayerWiner (true);
			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, delayTime);
		}

		/// <summary>
		/// Payload is [seatPosition, ?, chips]. The dropped-chips text is set only when a third
		/// element exists; the drop mask is shown in either case.
		/// </summary>
		private void _eventPlayDropAniCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			int posId = (int)param [0];
			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != posId) {
				return;
			}
			if (param.Length > 2) {
				long chips = (long)param [2];
				m_view.SetTextDropChips (chips);
			}
			m_view.ShowHeadDropMask (true);
		}

		/// <summary>
		/// Payload layout: 0 seat position, 1 card, 2 pool count, 3 reconnect flag. It follows the
		/// same path as a normal post but does not stop any countdown first.
		/// </summary>
		private void _eventPlayThrowPokerAniCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventPlayThrowPokerAniCallBack");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			Poker poker = param [1] as Poker;
			int number = (int)param [2];
			bool isReconnect = (bool)param [3];
			if (isReconnect || m_view.getSeatPositionId () != seatId) {
				return;
			}

			Transform pokerNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker (number);
			if (null == pokerNumLayer) {
				TFDebugLog.Error ("SeatMediator:_eventPlayThrowPokerAniCallBack,tfPoolNumLayer is null");
				return;
			}

			float aniTime = m_view.PlayerPostCard (poker, pokerNumLayer, seatId, false);


			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);

		}

		/// <summary>
		/// Every seat stops its post countdown before the seat filter, so a post by any player ends
		/// all waiting countdowns. Then only the posting seat, and only outside reconnect, animates
		/// the card into the pool layer and reports the duration.
		/// </summary>
		private void _eventPostPokerCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventPostPokerCallBack");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			Poker poker = param [1] as Poker;
			int number = (int)param [2];
			bool isReconnect = (bool)param [3];
			m_view.StopWaitPostCountdown ();
			if (m_view.getSeatPositionId () != seatId || isReconnect) {
				return;
			}

			Transform pokerNumLayer = pokermodel.GetPokerNumLayerAfterPostPoker (number);
			if (null == pokerNumLayer) {
				TFDebugLog.Error ("HandCardMediator:_eventPostPokerCallBack,tfPoolNumLayer is null");
				return;
			}

			float aniTime = m_view.PlayerPostCard (poker, pokerNumLayer, seatId, false);


			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
		}

		/// <summary>
		/// No filter: every seat stops both its post countdown and its declare overtime timer.
		/// </summary>
		private void _eventStopWaitPostPokerCallBack (IEvent evt)
		{
			m_view.StopWaitPostCountdown ();
			m_view.KillDeclareOverTime ();
		}

		/// <summary>
		/// Payload is [seatPosition, endTime]. The countdown also receives the configured
		/// WaitPostCardTime as its full length.
		/// </summary>
		private void _eventPlayWaitPostPokerCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventPlayWaitPostPokerCallBack");
			if (!judgeExp) {
				return;
			}
			int seatId = (int)param [0];
			float endTime = (float)param [1];

			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != seatId) {
				return;
			}

			m_view.PlayWaitPostCardCountdown (endTime, m_model.GetTimeConfig ().WaitPostCardTime);
		}

		/// <summary>
		/// Payload layout: 0 seat position, 1 previous pool top card, 2 taken card, 3 pool count, 4
		/// reconnect flag. A null taken card is logged on every seat, because that check runs
		/// before the seat filter.
		/// </summary>
		private void _evtntGetPokerFromPokerPoolCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			int userPosId = (int)param [0];
			Poker lastPoker = param [1] as Poker;
			Poker poker = param [2] as Poker;
			int number = (int)param [3];
			bool reconnectData = (bool)param [4];

			int sitPosId = m_view.getSeatPositionId ();
			if (null == poker) {
				TFDebugLog.Error ("SeatMediator:_evtntGetPokerFromPokerPoolCallBack,param is null");
				return;
			}

			if (userPosId != sitPosId || reconnectData) {
				return;
			}

			// All card UI under the pool point is destroyed before the animation. The view then
			// draws the previous and taken cards itself, so stale pool cards are not left on
			// screen.
			Transform tfPoolPoint = pokermodel.GetPokerPoolPoint ();
			if (null == tfPoolPoint) {
				return;
			}
			PokerScripts[] tpbPokerScriptsArray = tfPoolPoint.GetComponentsInChildren<PokerScripts> ();
			int len = tpbPokerScriptsArray.Length;
			for (int i = 0; i < len; i++) {
				PokerFactory.Instance.DestroyCardUI (tpbPokerScriptsArray [i].gameObject);
			}

			// The pool number layer is switched to the new count before animating, and a missing
			// layer aborts the animation.
			Transform tfPoolNumLayer = pokermodel.ChangePokerNumLayer (TablePokerType.PokerPool, number);
			if (null == tfPoolNumLayer) {
				TFDebugLog.Error ("SeatMediator:_evtntGetPokerFromPokerPoolCallBack,tfPoolNumLayer is null");
				return;
			}

			float aniTime = m_view.OthersGetPokerFromPorkPool (lastPoker, poker, tfPoolNumLayer);
			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
		}

		/// <summary>
		/// Payload layout: 0 seat position, 1 card, 2 deck count, 3 reconnect flag. During
		/// reconnect nothing animates; otherwise the heap layer for the new count is the target.
		/// </summary>
		private void _evtntGetPokerFromDeckCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_evtntGetPokerFromDeckCallBack");
			if (!judgeExp) {
				return;
			}
			int userPosId = (int)param [0];
			Poker poker = param [1] as Poker;
			int number = (int)param [2];
			bool reconnectDataOPreLogic = (bool)param [3];
			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != userPosId || reconnectDataOPreLogic) {
				return;
			}
			Transform tfPoolNumLayer = pokermodel.ChangePokerNumLayer (TablePokerType.PokerHeap, number);
			if (null == tfPoolNumLayer) {
				TFDebugLog.Error ("SeatMediator:_evtntGetPokerFromDeckCallBack,tfHeapNumLayer is null");
				return;
			}
			float aniTime = m_view.OthersGetPokerFromDeck (poker, userPosId, tfPoolNumLayer);
			dispatcher.Dispatch (TableStateEvent.CMD_COMMON_ACTION_STATE, aniTime);
		}

		/// <summary>
		/// Payload is [seatPosition, endTime]. Every seat first stops its post countdown, so only
		/// the newly active seat ends up with a running timer. The turn sound plays only for the
		/// local seat. An endTime of zero or less activates the seat without a head countdown.
		/// </summary>
		private void _evtntActivitePlayerCallBack (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool judgeExp = CommonTool.JudgeParamNullException (param, "SeatMediator", "_evtntActivitePlayerCallBack");
			if (!judgeExp) {
				return;
			}
			int posIndex = (int)param [0];
			float endTime = (float)param [1];
			m_view.StopWaitPostCountdown ();
			int sitPosId = m_view.getSeatPositionId ();
			if (sitPosId != posIndex) {
				return;
			}

			if (posIndex == 0) {
				AudioManager.Instance.SoundPlay (AudioType.Table_PostPokerTip, 1f);
			}

			if (endTime > 0f) {
				m_view.PlayHeadCountdown (endTime, false, m_model.GetTimeConfig ().WaitDrawCardTime);
			}
		}

		/// <summary>
		/// Payload index 0 is the seat position, 1 the UserInfo and 5 the animation flag. The seat
		/// is shown and filled, and the robot flag is cleared.
		/// </summary>
		private void _eventSitDownCallback (IEvent evt)
		{
			object[] param = evt.data as object[];
			bool checkData = CommonTool.JudgeParamNullException (param, "SeatMediator", "_eventSitDownCallback");
			if (!checkData) {
				return;
			}
			int posId = (int)param [0];
			UserInfo userInfo = param [1] as UserInfo;
			bool isNeedAni = (bool)param [5];
			float aniTime = 0f;

			int sitPosId = m_view.getSeatPositionId ();
			if (posId != sitPosId) {
				return;
			}
			m_view.ShowPlayer (true);
			m_view.UpdateInfo (userInfo);
			m_view.ShowRobotFlag (false);
			// With animation, the local or other sit-down clip runs and ResetPlayerState is
			// delayed by a DOTween interval of the returned length. Without animation it runs at
			// once and aniTime stays 0, so the sitting-state change dispatched below carries a
			// duration of 0.
			if (isNeedAni) {
				if (posId == 0) {
					aniTime = m_view.PlayMySelfSitDown ();
				} else {
					aniTime = m_view.PlayOtherSitDown ();
				}
				Sequence seq = DOTween.Sequence ();
				// The lambda captures posId, so the delayed reset still uses this seat's position.
				seq.AppendInterval (aniTime).AppendCallback (() => {
					m_view.ResetPlayerState ((0 == posId));
				});
			} else {
				m_view.ResetPlayerState ((0 == posId));
			}
			object[] obj = new object[] {aniTime, SittingStateEventType.SITTING_DOWN_ACTION};
			dispatcher.Dispatch (TableStateEvent.CMD_SITTING_STATE_CHANGE, obj);
		}

		/// <summary>
		/// Payload is [userId, giftId, showAniFlag, url], with at least four entries. Only the seat
		/// whose user id matches reacts. A flag of 1 means animate; any other value does not. The
		/// image URL comes from the gift store entry for giftId, and an unknown gift id sets an
		/// empty image.
		/// </summary>
		private void applyPlayerChangeGift (IEvent evt)
		{
			if (evt == null || evt.data == null) {
				TFDebugLog.Error ("SeatMediator | applyPlayerChangeGift | param is null");
				return;
			}
			object[] param = evt.data as object[];
			if (param == null || param.Length < 4) {
				TFDebugLog.Error ("SeatMediator | applyPlayerChangeGift | param is error");
				return;
			}
			int userId = (int)param [0];
			int giftId = (int)param [1];
			int isShowAni = (int)param [2];
			string imgUrl = param [3] as string;
			UserInfo userInfo = m_view.GetUserInfo ();
			if (userInfo.userid != userId) {
				return;
			}
			GiftBaseInfo giftInfo = m_giftStoreModel.GetGiftDataByGiftId (giftId);
			bool isAni = (isShowAni == 1 ? true : false);
			if (null != giftInfo) {
				m_view.SetGiftImg (giftInfo.m_imgUrl, isAni);
			} else {
				m_view.SetGiftImg (string.Empty, isAni);
			}
		}

		/// <summary>
		/// Runs when a player-info query has been parsed. A seat with user id -1 is skipped.
		/// Otherwise the gift URL is read from the player info that GetPlayerInfo fills by ref, and
		/// only when it reports success.
		/// </summary>
		private void updateShowAllUsersGift ()
		{
			int userId = m_view.GetUserInfo ().userid;
			if (userId == -1) {
				return;
			}
			UserBaseInfo playerInfo = new UserBaseInfo ();
			bool get = m_playerInfoModel.GetPlayerInfo (userId, ref playerInfo);
			if (get) {
				m_view.SetGiftImg (playerInfo.cGiftUrl, true);
			}
		}

		/// <summary>
		/// Only the seat showing the logged-in user reacts. It shows that user's current gift, or
		/// an empty image without animation when there is none.
		/// </summary>
		private void updateShowSelfGift ()
		{
			int selfUserId = (int)GlobalUserBaseInfo.GetInstance ().GetUserInfo ().userID;
			int userId = m_view.GetUserInfo ().userid;
			if (userId != selfUserId) {
				return;
			}
			GiftBaseInfo giftInfo = m_gift_model.GetUsingGiftData ();
			if (null != giftInfo) {
                m_view.SetGiftImg (giftInfo.m_imgUrl, true);
            } else {
                m_view.SetGiftImg (string.Empty, false);
			}
		}

		/// <summary>
		/// Payload index 1 is the gift id and index 2 a List&lt;int&gt; of recipient user ids. A
		/// seat with user id -1 is skipped. The loop stops at the first recipient that matches this
		/// seat, so a duplicate id in the list sets the image only once.
		/// </summary>
		private void applyPlayerSendGift (IEvent evt)
		{
			object[] evtParam = evt.data as object[];
			if (evtParam.Length < 3) {
				TFDebugLog.Error ("SeatMediator::applyPlayerSendGift param is error");
				// 错误：礼物没有飞
				return;
			}
			int giftId = (int)evtParam [1];
			int userId = m_view.GetUserInfo ().userid;
			if (userId == -1) {
				return;
			}

			List<int> sendtoUserId = evtParam [2] as List<int>;
			for (int i = 0; i < sendtoUserId.Count; i++) {
				int otherId = sendtoUserId [i];
				if (userId == otherId) {
					GiftBaseInfo giftInfo = m_giftStoreModel.GetGiftDataByGiftId (giftId);
					if (null != giftInfo) {
						m_view.SetGiftImg (giftInfo.m_imgUrl, true);
					} else {
						m_view.SetGiftImg (string.Empty, false);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Dispatches the given delay as the deal-card animation step of the round state, in the
		/// same [duration, type] array shape that the sit-down handler uses.
		/// </summary>
		private void feedbackDealCard (float delay)
		{
			object[] obj = new object[] {delay, RoundStateEventType.DEAL_CARD_ANIMATION};
			dispatcher.Dispatch (TableStateEvent.CMD_ROUND_STATE_CHANGE, obj);
		}


	}
}
