/*
 * Drives a scripted guidance round of rummy: each incoming event (deal, turn start, sit down,
 * draw, discard, winner declare, loser declare, game over) is turned into one or more steps. The
 * steps are queued on tableState through _enqueueCtrlCmd, in the order each handler enqueues them.
 * The steps update the shared table model, card model and tableState, then dispatch UI events for
 * seats, hand cards, the card pool, buttons and the final report. Later steps read what earlier
 * steps wrote; for example, the deal stores the join-game snapshot that the game-over report
 * reads. Init (re)registers the handlers on the context dispatcher, and Clear removes them.
 */
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using GG_GameMsg;
using LitJson;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.Personal;
using ObdaVel.GameCfg;
using ObdaVel;
using Gaple;
using Gaple.Table;
using ObdaVel.Main;
using ObdaVel.Table.Rummy;
using ObdaVel.Table;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Lobby;

namespace ObdaVel.RummyGuidance
{
	/// <summary>
	/// All dependencies arrive by property injection, so no method here may run before injection
	/// has completed and Init has registered the listeners.
	/// </summary>
	public class RummyGuidanceServiceMsgHandler : IRummyGuidanceServiceMsgHandler
	{
		#region Injection
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }
		
		/// <summary>
		/// The same dispatcher carries the incoming guidance events that this class listens to and
		/// every UI event it sends out.
		/// </summary>
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher m_dispatcher { get; set; }
		
		/// <summary>
		/// Holds the seated players, the join-game snapshot, seat and position lookups, time
		/// settings, room blind, and the scoring and stand-up lists used at game over.
		/// </summary>
		[Inject]
		public ITableModel m_model { get; set; }

		/// <summary>
		/// Holds the hand cards and their group combination, the discard pool stack, the wildcard,
		/// the deck count and the card count for each seat.
		/// </summary>
		[Inject]
		public ITableCardModel _cardModel { get; set; }

		[Inject]
		public IUserBaseInfoModel m_userBaseInfo { get; set; }

		/// <summary>
		/// Holds the round, player and sitting state, the trustee and auto-draw flags, and the
		/// command queue that every enqueued step is appended to.
		/// </summary>
		[Inject]
		public ITableState tableState { get; set; }

		[Inject]
		public ISceneStatus _gSceneStatus { get; set; }
		#endregion

		public RummyGuidanceServiceMsgHandler ()
		{
			
		}

		/// <summary>
		/// Removing before adding means a second call to Init does not leave each handler
		/// registered twice.
		/// </summary>
		public void Init ()
		{
			updateListeners (false);
			updateListeners (true);	
		}
		
		/// <summary>
		/// Removes every handler added by Init, so later guidance events no longer reach this
		/// instance.
		/// </summary>
		public void Clear ()
		{
			updateListeners (false);
		}

		/// <summary>
		/// Groups with type 0 are merged into one flat list of single cards, and any other type
		/// stays as its own group. Example: type 0 [A,B], type 1 [C,D,E] and type 0 [F] give
		/// singles [A,B,F] and groups [[C,D,E]]. A null input sets both outputs to null and returns
		/// false. An empty list gives two empty lists and true.
		/// </summary>
		private bool _tryParsePokerGroup (List<PB_CardGroup> pbGroup, out List<ObdaVel.Poker_Card.Rummy.Poker> singlePokers, out List<List<ObdaVel.Poker_Card.Rummy.Poker>> pokerGroups)
		{
			if (pbGroup == null) {				
				pokerGroups = null;
				singlePokers = null;
				return false;
			}			

			pokerGroups = new List<List<ObdaVel.Poker_Card.Rummy.Poker>> ();
			singlePokers = new List<ObdaVel.Poker_Card.Rummy.Poker> ();
			foreach (var e in pbGroup) {
				var group = PokerCalculate.ConverGGPokersToPokers (e.cards);
				if(e.type == 0) {
					singlePokers.AddRange (group);
				}
				else {
					pokerGroups.Add (group);
				}
			}			
			
			return true;
		}

		/// <summary>
		/// Reads from the join-game snapshot, not the current players, so the report still has a
		/// name for someone who left after the deal. Returns false and writes nothing when the user
		/// is missing, the entry is null, or userData is null.
		/// </summary>
		private bool _tryGetUserProfile (int userId, ReportData userData)
		{
			Dictionary<int, UserInfo> dAllPlayer = m_model.GetJoinGamePlayers ();
			UserInfo info = null;
			bool bHeadExists = dAllPlayer.TryGetValue (userId, out info);
			
			if (bHeadExists && info != null && userData != null) {
				userData.m_name = info.userName;
				userData.m_headId = info.headid;
				userData.m_headUrl = info.headurl;
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Builds the scoreboard rows. The winner's row comes first and is built only when winnerId
		/// &gt; 0; each loser follows in request order. Chips come from playerChips, cards come
		/// from each player's card groups with wildcard flags marked, and names come from the
		/// join-game snapshot.
		/// </summary>
		private List<ReportData> _parseFinalReportData (RummyGuidance_GameOverRequest request)
		{			
			int userId = 0;
			List<ReportData> l_repData = new List<ReportData> ();
			
			userId = request.winnerId;		
			if (userId > 0) {								
				ReportData winTable = new ReportData ();
				UserInfo info = new UserInfo ();
				// When the winner is missing, TryGetValue sets info to null, so the position below
				// falls back to 0. The winner row is still added even when both lookups fail; they
				// are only logged.
				bool bHeadExists = m_model.GetJoinGamePlayers ().TryGetValue (userId, out info);
				if (!bHeadExists) {
					TFDebugLog.Error ("Players info is not have final report winner , UID : ", userId);
				}

				winTable.m_posid = info != null ? info.joinGamePosId : 0;
				winTable.m_userId = userId;
				winTable.m_score = request.winnerScore;
				winTable.m_randomPokerScore = request.winnerCardScore;
				winTable.m_bIsWinner = true;
				winTable.m_balanceChips = request.winAccount;
				winTable.m_finalChips = _getFinalCarryChips (request.playerChips, userId);
				// The return value is ignored. A null card group leaves both card fields null, and
				// the loop below skips a null group list.
				_tryParsePokerGroup (request.winnerCardGroup, out winTable.m_randomPoker, out winTable.m_pokerGroup);
				_cardModel.MarkWildcardFlag (winTable.m_randomPoker);
				if(winTable.m_pokerGroup != null) {
					for (int i = 0; i < winTable.m_pokerGroup.Count; i++) {
						_cardModel.MarkWildcardFlag (winTable.m_pokerGroup [i]);
					}
				}
				bHeadExists = _tryGetUserProfile (userId, winTable);
				if (!bHeadExists) {
					TFDebugLog.Error ("Players info is not have final report winner , UID : ", userId);
				}
				l_repData.Add (winTable);
			}
			
			// A loser row is dropped, not defaulted, when the id is <= 0, when the user is missing
			// from the join-game snapshot, or when the profile copy fails. The result can
			// therefore be shorter than loserInfo.
			for (int i = 0; i < request.loserInfo.Count; i++) {				
				RummyGuidance_LoserInfo l_info = request.loserInfo [i];
				userId = l_info.userId;
				if (userId <= 0) {
					continue;	
				}

				ReportData loseTable = new ReportData ();
				UserInfo info = new UserInfo ();
				bool bHeadExists = m_model.GetJoinGamePlayers ().TryGetValue (userId, out info);
				if (!bHeadExists) {
					TFDebugLog.Error ("Players info is not have final report loser , UID : ", userId);
					continue;
				}

				loseTable.m_posid = info.joinGamePosId;
				loseTable.m_userId = userId;
				loseTable.m_score = l_info.score;
				loseTable.m_randomPokerScore = l_info.cardScore;
				loseTable.m_bIsWinner = false;
				// Any non-zero isDrop counts as a dropped player.
				loseTable.m_bIsDrop = l_info.isDrop == 0 ? false : true;
				loseTable.m_balanceChips = l_info.loseAccount;
				loseTable.m_finalChips = _getFinalCarryChips (request.playerChips, userId);
				_tryParsePokerGroup (l_info.cardGroup, out loseTable.m_randomPoker, out loseTable.m_pokerGroup);
				_cardModel.MarkWildcardFlag (loseTable.m_randomPoker);
				if (loseTable.m_pokerGroup != null) {
					for (int j = 0; j < loseTable.m_pokerGroup.Count; j++) {
						_cardModel.MarkWildcardFlag (loseTable.m_pokerGroup [j]);
					}
				}
				bHeadExists = _tryGetUserProfile (userId, loseTable);
				if (!bHeadExists) {
					TFDebugLog.Error ("Players info is not have final report loser , UID : ", userId);
					continue;
				}
				l_repData.Add (loseTable);
			}
			
			return l_repData;
		}

		private void _QueryActivityRedPoint ()
		{
			// The red-point request is sent only when the config switch is on.
			if (GameCfgMgr.GetInstance ().IsActRedPointSwtich ()) {
				Singleton<ActivityCenterHttpService>.Instance.RequestRedPoint ();
			}
		}
		
		/// <summary>
		/// Returns the first entry whose userId matches. It returns 0 both for a null list and for
		/// an absent user, so a missing entry looks the same as zero chips.
		/// </summary>
		private long _getFinalCarryChips (List<RummyGuidance_PlayerChips> list, int userid)
		{
			if (list == null) {
				return 0;
			}
			
			foreach (RummyGuidance_PlayerChips info in list) {
				if (info.userId == userid) {
					return info.currentChips;
				}
			}
			
			return 0;
		}

		/// <summary>
		/// Only the low 16 bits of the server state are used, and they must equal exactly one
		/// listed flag. Example: 0x00010010 masks to 16, which gives WAITING_PLAYER_POST_CARD. A
		/// combined value such as 3, and any unlisted value, gives IDLE.
		/// </summary>
		private RoundStateType _getRoundStateFromGame (int gameState)
		{
			RoundStateType type = RoundStateType.IDLE;
			switch (gameState & 0xFFFF) {
			case 1:
				type = RoundStateType.UNREADY;
				break;
			case 2:
				type = RoundStateType.READY;
				break;
			case 4:
				type = RoundStateType.DEALING_CARDS;
				break;
			case 8:
				type = RoundStateType.WAITING_PLAYER_DRAW_CARD;
				break;
			case 16:
				type = RoundStateType.WAITING_PLAYER_POST_CARD;
				break;
			case 128:
				type = RoundStateType.SHUFFLING_CARDS;
				break;
			case 32:
				type = RoundStateType.DECLARING;
				break;
			case 64:
				type = RoundStateType.BALANCING;
				break;
			default:
				type = RoundStateType.IDLE;
				break;
			}

			return type;
		}
		
		private bool isMyself (int userId)
		{
			return m_userBaseInfo.GetUserId () == userId;
		}

		/// <summary>
		/// The scoring flag is stored for every seat and is true while leftSeconds &gt; 0. The
		/// timer event is dispatched only for seats other than the local user's position, so the
		/// local seat updates only the model.
		/// </summary>
		public void UpdateScoringStatus (int posId, int leftSeconds)
		{			
			m_model.SetPlayersScoring (posId, leftSeconds > 0);
			if (posId != m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ())) {
				object[] objs = {
					posId,
					leftSeconds
				};				
				m_dispatcher.Dispatch (SeatViewEvent.Update_Scoring_Timer_Event, objs);
			}
			
		}
		
		/// <summary>
		/// The score countdown is split across two receivers: the final report refreshes its
		/// counter from this event, and the player info panel starts its own from
		/// StartScoreCountDown.
		/// </summary>
		public void UpdateScoreCountDown (int leftSeconds)
		{
			m_dispatcher.Dispatch (FinalReportCtrlEvent.EVENT_UPDATE_SCORE_COUNT_DOWN, leftSeconds);
		}
		public void StartScoreCountDown (int leftSeconds)
		{
			m_dispatcher.Dispatch (PlayerInfoCtrlEvent.EVENT_START_SCORE_COUNT_DOWN, leftSeconds);
		}

		private void _showCompleteFlag (int posId)
		{
			// The local seat is identified here, and throughout this class, by position 0 together
			// with the local user owning that position.
			var bSelf = posId == 0 && (posId == m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ()));
			object[] objs = {
				posId,
				bSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, objs);
		}

		private void _showWaitDeclare (int posId, float declareTime)
		{
			// declareTime is forwarded so the seat can show how long the player has left to
			// declare.
			var bSelf = posId == 0 && (posId == m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ()));
			object[] objs = {
				posId,
				declareTime,
				bSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_WAIT_LOSER_DECLARE_COUNT_DOWN_ANI, objs); 
		}

		private void _hideDeclareStatus (int posId)
		{
			var bSelf = posId == 0 && (posId == m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ()));
			object[] objs = {
				posId,
				bSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_HIDE_DECLARE_STATUS, objs); 
		}

		private void _setWinnerDeclareVisible (int posId, bool bVisible)
		{
			var bSelf = posId == 0 && (posId == m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ()));
			object[] objs = {
				posId,
				bVisible,
				bSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SET_WINNER_DECLARE_FLAG_VISIBLE, objs);
		}	

		private void _updateWaitGameStart (int flag, int leftSecondes)
		{
			// A positive flag hides the wait-for-next-round tip and starts the game-start
			// countdown; zero or a negative flag stops that countdown.
			if (flag > 0) {
				_updateMyselfInfoTips (false, PlayerInfoTipsType.WaitForNextRound);
				m_dispatcher.Dispatch (PlayerInfoCtrlEvent.EVENT_START_GAME_BEGIN_COUNT_DOWN, leftSecondes);
			} else {
				m_dispatcher.Dispatch (PlayerInfoCtrlEvent.EVENT_STOP_GAME_BEGIN_COUNT_DOWN);
			}
		}

		// 手动退桌且正在结算计分
		private void _checkScoringPlayerStandup (int userId, int reason)
		{
			// A player who leaves during BALANCING, or for reason 2, is added to the stand-up
			// list, which _updateAllScoringStatus uses to skip them. The list is created on first
			// use and duplicates are not filtered.
			if (tableState.RoundState == RoundStateType.BALANCING || reason == 2) {				
				List<int> l_standupPlayers = m_model.GetStandupPlayersFollowGameOver ();
				if (l_standupPlayers == null) {
					l_standupPlayers = new List<int> ();
				}
				l_standupPlayers.Add (userId);
				m_model.SetStandupPlayersFollowGameOver (l_standupPlayers);
			}
		}
		
		/// <summary>
		/// This method has the CmdHandlerV signature, so onRcvGameOver enqueues it directly as the
		/// last game-over step. It removes players who stood up from the last scoring list, then
		/// restarts the scoring timer of each remaining player with the full WaitScoringTime.
		/// </summary>
		private void _updateAllScoringStatus (string tag, object ext)
		{
			List<int> l_standupPlayers = m_model.GetStandupPlayersFollowGameOver ();
			List<int> l_scoringPlayers = m_model.GetLastScoringPlayers ();
			if (l_standupPlayers != null && l_scoringPlayers != null) {
				foreach (int userId in l_standupPlayers) {
					l_scoringPlayers.Remove (userId);
				}
			}
			
			if (l_scoringPlayers != null) {
				int leftSeconds = m_model.GetTimeConfig ().WaitScoringTime;
				foreach (var userId in l_scoringPlayers) {
					int posId = m_model.GetPosIdByUserId (userId);
					UpdateScoringStatus (posId, leftSeconds);
				}
			}
		}

		private void updatePlayerWatchState (int posId, bool bShow)
		{			
			object[] objs = {
				posId,
				bShow
			};			
			m_dispatcher.Dispatch (SeatViewEvent.Update_Player_Watch_State, objs);
		}
	
		private void activePlayer (int posId, int isPass, float leftOperSeconds)
		{
			object[] objs = {
				posId,
				leftOperSeconds
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVTNT_ACTIVITE_PLAYER, objs);
		}

		private void _activeForPlayerPostCard (int posId, float leftSeconds, bool isSelf)
		{
			object[] objs = {
				posId,
				leftSeconds,
				isSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_WAIT_POST_POKER, objs);
		}

		private void activeMyself ()
		{
			if (tableState.IsTrusteed) {
				return;
			}
		}

		/// <summary>
		/// Dispatched by string name. The payload is [show, type, appearTime], and appearTime stays
		/// -1 when the caller gives no duration.
		/// </summary>
		private void _updateMyselfInfoTips (bool bShow, PlayerInfoTipsType type, float appearTime = -1.0f)
		{
			m_dispatcher.Dispatch ("Update_PlayerInfo_Tips_Event", new object[] { bShow, type, appearTime });
		}
		
		private void _playerSitdown (int posId, UserInfo info, bool needDelay, bool showAni)
		{
			// 玩家入座后对空位做标识UI
			var isInProgressing = false;
			var isMyself = this.isMyself (info.userid);
			isInProgressing = isRoundProcessing ();
			// When the local user sits down while seat highlight tips are on, the tips are
			// switched off. At a non-zero position they come back only if no round is running. At
			// position 0 the round is treated as in progress, which suppresses the complete flag
			// below. Example: local user at position 2 during IDLE keeps the tips and shows the
			// complete flag for position 2.
			if (m_model.IsShowSeatHilightTips () && isMyself) {
				m_model.SetShowSeatHilightTips (false);

				if (posId != 0) {
					m_model.SetShowSeatHilightTips (! isInProgressing);
				} else {
					isInProgressing = true;
				}				
			}
			
			if (!isInProgressing) {
				_showCompleteFlag (posId);						
			}

			// The sit-down event carries the possibly forced isInProgressing flag, so the seat
			// view and the complete flag agree.
			object[] objs = {
				posId,
				info,
				isMyself,
				needDelay,
				isInProgressing,
				showAni
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SIT_DOWN, objs);
		}
		
		private void _playerStandup (int posId, bool isSelf)
		{
			object[] objs = {
				posId,
				isSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_STAND_UP, objs);
		}

		/// <summary>
		/// Refreshes the profile and chips of a seated player and notifies the seat views. An id
		/// not in the players dictionary is ignored without any event.
		/// </summary>
		private void _OnUpdateUserInfo (UserBaseInfo info)
		{
			UserInfo user = null;
			Dictionary<int, UserInfo> dAllPlayer = m_model.GetPlayers ();
			int userId = System.Convert.ToInt32 (info.userID);
			if (dAllPlayer.ContainsKey (userId)) {
				user = dAllPlayer [userId];
				user.userName = info.userName;
				user.headid = info.userImgId;
				user.headurl = info.userImgUrl;
				user.amount = System.Convert.ToInt64 (info.userTotalChips);
				dAllPlayer [userId] = user;
				m_model.SetPlayers (dAllPlayer);
				m_dispatcher.Dispatch (SeatViewEvent.EVENT_UPDATE_USERINFO, user);
			}
		}

		private void _OnUpdateJoinGameUserInfo (UserBaseInfo info)
		{
			UserInfo user = null;
			// Works on a new dictionary copied from the snapshot and writes the change back
			// through UpdateJoinGamePlayInfo instead of replacing the snapshot.
			Dictionary<int, UserInfo> dAllPlayer = new Dictionary<int, UserInfo> (m_model.GetJoinGamePlayers ());
			int userId = System.Convert.ToInt32 (info.userID);
			if (dAllPlayer.ContainsKey (userId)) {
				user = dAllPlayer [userId];
				user.userName = info.userName;
				user.headid = info.userImgId;
				user.headurl = info.userImgUrl;
				user.amount = System.Convert.ToInt64 (info.userTotalChips);
				m_model.UpdateJoinGamePlayInfo (userId, user);
			}
		}	

		private void _exchangeSeat (string tag, object ext)
		{
			var posId = m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ());
			var seatId = m_model.GetSeatIdByUserId (m_userBaseInfo.GetUserId ());
			// Runs only when the local user holds a non-zero position with a valid seat. That seat
			// is stored as the first seat and the exchange action is marked as running. Seat
			// highlight tips are switched off, and their previous state travels with the event.
			if (posId > 0 && seatId >= 0) {
				m_model.SetFirstSeatId (seatId);
				tableState.SetSittingState (SittingStateType.RunningExchangSeatAction);
				var bShow = m_model.IsShowSeatHilightTips ();
				if (bShow) {
					m_model.SetShowSeatHilightTips (false);
				}				
				object[] objs = {
					posId,
					bShow
				};				
				m_dispatcher.Dispatch ("Exchange_Seat_Event", objs);
			}
		}
		
		private void _updateTrusteeRobotVisible (int posId, bool bVisible)
		{
			object[] objs = {
				posId,
				bVisible
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SET_TRUSTEE_ROBOT_VISIBLE, objs);
		}


		private void _updateTrusteeMaskVisible (bool bVisible)
		{	
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SET_TRUSTEE_MASK_VISIBLE, bVisible);
		}

		private void _enableOperateHandPoker (bool bVisible)
		{
			m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_ENABLE_OPERATE_HAND_POKER, bVisible);
		}

		private void _showDeclareBtn (bool bVisible, bool isMyselfWin = false)
		{
			// The button stays hidden whenever the local user is not playing, whatever the caller
			// asks; isMyselfWin is passed through unchanged.
			bVisible = tableState.IsMyselfPlaying && bVisible;
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, new object[] { bVisible, isMyselfWin });
		}

		private void _showCollatingBtn (bool bVisible)
		{
			// The collating button's visibility and its enabled state always move together.
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN, bVisible);
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, bVisible);
		}
		
		private void _requestPlayPokerProgressData(){
			// Skipped when the activity service singleton has no instance.
			if (Singleton<ActivityCenterHttpService>.Instance == null) {
				return;
			}
			
			Singleton<ActivityCenterHttpService>.Instance.RequestPlayPokerProgressData();
		}

		private void _visibleDropBtn (bool bVisible)
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_VISIBLE_DROP_BTN, bVisible);
		}
		
		/// <summary>
		/// chips is the drop cost worked out by the callers: 20 × blind at the deal (blind 10 gives
		/// 200) and DropRatioAfterDrawn × blind after a draw.
		/// </summary>
		private void _showDropBtn (long chips)
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_DROP_BTN, chips);
		}	
		
		private void _showChangeRoomBtn ()
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_CHANGE_ROOM_BTN);
		}
		
		private void _hideDropBtn ()
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_HIDE_DROP_BTN);
		}
		private void _updatePlayerScore (int posId, int score, bool isSelf)
		{
			object[] objs = {
				posId,
				score,
				isSelf
			};
			m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_UPDATE_PLAYER_SCORE, objs);
		}

		private void _showDiscardBtn (bool bShow)
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, bShow);
		}

		private void _showGroupBtn (bool bShow)
		{
			m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, bShow);
		}

		/// <summary>
		/// Highlights the hand cards that can group with the pool's top card. The highlight event
		/// is sent only when indices were found. A joker on top returns true without highlighting
		/// anything, because that path leaves the list empty.
		/// </summary>
		private bool _checkHandPokerGroupWhileActiveSelf ()
		{
			List<int> arrWaitToLightPokerIndex = new List<int> ();
			var bShow = _checkShowSpecialLightEffect (ref arrWaitToLightPokerIndex);
			if (bShow && arrWaitToLightPokerIndex.Count > 0) {
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SHOW_HAND_CARD_GROUP_LIGHT, arrWaitToLightPokerIndex);
			}
			return bShow;
		}

		/// <summary>
		/// Returns true when the pool's top card is a joker under the current wild point, or when
		/// the group search over the current hand combination finds hand indices that can group
		/// with it. Returns false for an empty pool or no matches. wildPoint is 0 when no valid
		/// wildcard is set. Only the search result replaces the caller's list.
		/// </summary>
		private bool _checkShowSpecialLightEffect (ref List<int> arrWaitToLightPokerIndex)
		{
			var pokerWillDig = _cardModel.PeekPoolPoker ();
			if (pokerWillDig == null) {
				return false;
			}
			var pokerWild = _cardModel.GetWildcardPoker ();
			var wildPoint = pokerWild != null && pokerWild.isValid () ? pokerWild.m_point : 0; 
			if (GG_Combination.is_joker (pokerWillDig, wildPoint)) {
				return true;
			}

			// 判断组牌
			var pokerCache = _cardModel.GetHandcards ();
			var pokerTemp = PokerCalculate.CopyPokerListValue (pokerCache);
			var combType = new GG_Combination ();
			var curComb = _cardModel.GetHandcardComb ();
			// The returned values are used as indices into the hand card list, as the loop below
			// shows.
			arrWaitToLightPokerIndex = combType.search_all_can_make_group_pokers (curComb, pokerWillDig, wildPoint);

			if (arrWaitToLightPokerIndex == null || arrWaitToLightPokerIndex.Count == 0) {
				return false;
			}			

			var strDebug = string.Format ("[checkgroup]:");
			for (var i = 0; i < arrWaitToLightPokerIndex.Count; ++i) {
				strDebug += string.Format ("[{0},{1}]", pokerCache [arrWaitToLightPokerIndex [i]].m_color, pokerCache [arrWaitToLightPokerIndex [i]].m_point);
			}
			return true;
		}

		/// <summary>
		/// Checks whether the hand plus the pool's top card, before that card is drawn, would be
		/// declarable. The declare button is shown or hidden by the result, and a declare guide tip
		/// is raised only when it is declarable. An empty pool returns false with no button change.
		/// </summary>
		private bool _checkCanDeclareBeforeDrawPoker ()
		{
			var _handPokerCache = _cardModel.GetHandcards ();
			var pokerDrawnCache = _cardModel.PeekPoolPoker ();
			if (pokerDrawnCache == null) {
				return false;
			}
			_handPokerCache.Add (pokerDrawnCache);
			var handPokers = PokerCalculate.CopyPokerListValue (_handPokerCache);
			var wildPoker = _cardModel.GetWildcardPoker ();
			var wildPoint = wildPoker != null && wildPoker.isValid () ? wildPoker.m_point : 0;
			Poker_Card.Rummy.Poker wildGroupChild = null;
			List<CardGroup> wildCardsGroup = null;
			int wildGroupStart = -1, wildGroupEnd = -1;
			
			var combType = new GG_Combination ();
			var canDeclare = combType.CheckCanDeclare (handPokers, wildPoint, out wildCardsGroup, out wildGroupChild, out wildGroupStart, out wildGroupEnd);
			_showDeclareBtn (canDeclare, canDeclare);
			if (canDeclare) {
				m_dispatcher.Dispatch (MainEvent.EVENT_TABLE_GUIDE_TIPS, new stGuideEventData(){eventType = GuideEventType.Declare});
			}
			return canDeclare;
		}

		/// <summary>
		/// Runs the same declare test on the current hand alone, without the pool card and with no
		/// UI side effects.
		/// </summary>
		private bool _checkCanDeclare ()
		{
			var _handPokerCache = _cardModel.GetHandcards ();
			var handPokers = PokerCalculate.CopyPokerListValue (_handPokerCache);
			var wildPoker = _cardModel.GetWildcardPoker ();
			var wildPoint = wildPoker != null && wildPoker.isValid () ? wildPoker.m_point : 0;
			Poker_Card.Rummy.Poker wildGroupChild = null;
			List<CardGroup> wildCardsGroup = null;
			int wildGroupStart = -1, wildGroupEnd = -1;
			
			var combType = new GG_Combination ();
			var canDeclare = combType.CheckCanDeclare (handPokers, wildPoint, out wildCardsGroup, out wildGroupChild, out wildGroupStart, out wildGroupEnd);
			return canDeclare;
		}

		private void _updateHandcardModelByDrawPoker (ObdaVel.Poker_Card.Rummy.Poker drawnPoker)
		{
			var model = _cardModel.GetHandcardComb ();
			// Index 13 is the slot right after a 13-card deal, so the drawn card becomes the 14th
			// card.
			model.InsertCardByIndex (13, drawnPoker);

			var wildPoker = _cardModel.GetWildcardPoker ();
			var wildPoint = wildPoker != null && wildPoker.isValid () ? wildPoker.m_point : 0;
			// Both passes use the same wild point, which is 0 when no valid wildcard is set.
			// Invalid groups are updated around the new index first, then the whole combination is
			// regrouped.
			PokerGroupHelper.UpdateInvalidGroup (model, 13, wildPoint);

			PokerGroupHelper.UpdateGroup (model, wildPoint);
		}

		/// <summary>
		/// Called only for a trusteed post from the local seat. If fewer than 14 cards are cached,
		/// the hand is reloaded from the trustee's post-card hand. The pool view is then redrawn
		/// with the second card and the count minus one, and the view's combination is reset. After
		/// that, the first card equal to the posted card is removed from the combination, which is
		/// then regrouped.
		/// </summary>
		private void _updateHandcardModelByPostPoker (ObdaVel.Poker_Card.Rummy.Poker postPoker)
		{
			var pokerCache = _cardModel.GetHandcards ();
			if (pokerCache.Count < 14) {
				pokerCache = _cardModel.GetHandCardPokersTrusteePostPoker ();
				if (pokerCache == null) {
					return;
				}
				_cardModel.SetHandcardPokers (pokerCache);
				var pokerTop = _cardModel.GetPoolSecondPoker ();
				var pokerNum = _cardModel.GetPoolPokerNum ();
				object[] objs_pool = new object[]{ 
					pokerTop,
					pokerNum - 1
				};
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, objs_pool);
				// 重置手牌管理model
				var model = _cardModel.GetHandcardComb ();
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, model);
			}
			var jokerPoker = _cardModel.GetWildcardPoker ();
			if (postPoker == null || pokerCache == null) {
				return;
			}
			
			List<int> dirty_indexs = new List<int> ();
			// Only the first matching card is taken, so a duplicate card in the hand is removed
			// once. Example: the posted card found at index 5 removes index 5.
			for (int i = 0; i < pokerCache.Count; ++i) {
				if (pokerCache [i].isEqual (postPoker)) {
					dirty_indexs.Add (i);
					break;
				}
			}
			
			if (dirty_indexs.Count <= 0) {
				return;
			}
			
			List<PokerModelCombination> LArr_newComb = new List<PokerModelCombination> ();
			PokerModelCombination newComb = null;			
			List<Poker_Card.Rummy.Poker> LArr_sensitivePoker = new List<ObdaVel.Poker_Card.Rummy.Poker> ();
			for (int i = 0; i < dirty_indexs.Count; ++i) {
				int pokerIndex = dirty_indexs [i];
				if (pokerIndex < 0 || pokerIndex >= pokerCache.Count) {
					continue;
				}
				newComb = _cardModel.GetHandcardComb ();
				newComb.RemoveCardByIndex (pokerIndex);
				PokerGroupHelper.UpdateGroup (newComb, jokerPoker.m_point);
			}			
		}
		
		/// <summary>
		/// This method has the CmdHandlerV signature so it can run as a queued step; it pushes the
		/// current hand combination to the hand card view.
		/// </summary>
		private void _updatePokerModelComb (string tag, object ext)
		{
			var comb = _cardModel.GetHandcardComb ();
			m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, comb);
		}
		
		private bool isRoundProcessing ()
		{
			// True from dealing through declaring, including shuffling and the drawing and posting
			// states. False for IDLE, UNREADY, READY, BALANCING and any other state.
			return tableState.RoundState == RoundStateType.DEALING_CARDS 
				|| tableState.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD 
				|| tableState.RoundState == RoundStateType.PLAYER_IS_DRAWING_CARD
				|| tableState.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD
				|| tableState.RoundState == RoundStateType.PLAYER_IS_POSTING_CARD
				|| tableState.RoundState == RoundStateType.SHUFFLING_CARDS
				|| tableState.RoundState == RoundStateType.DECLARING;
		}

		/// <summary>
		/// A no-argument callback for work done inline inside a queued step instead of being queued
		/// as a step of its own.
		/// </summary>
		delegate void CtrlCallback0 ();

		/// 入库控制指令模块(严格保持入库规定的顺序)
		private void _enqueueCtrlCmd (CmdHandlerV cmdHandler, string tag = "", object ext = null)
		{
			// tag only labels the step, and ext defaults to null. Steps run in the order they are
			// appended, so each handler's enqueue order is the order of effects on screen.
			var cmd = CtrlCommand.Create (CommandHandlerV.Create (cmdHandler), tag, ext);			
			tableState.AppendCmd (cmd);
		}

		private void updateListeners (bool value)
		{			
			// true adds and false removes the same eight handlers, which keeps Init and Clear
			// symmetric.
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_DEAL_CARDS, onRcvDealCards);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_ACTIVITE_PLAYER, onRcvActivePlayer);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_SIT_DOWN, onRcvPlayerSitdown);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_DRAW_POKER, onRcvPlayerDrawCard);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_POST_CARD, onRcvPlayerPostCard);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_WINER_DECLARE, onRcvPlayerWinDeclare);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_LOSER_DECLARE, onRcvPlayerLoseDeclare);
			m_dispatcher.UpdateListener (value, RummyGuidanceEvent.EVENT_GAME_OVER, onRcvGameOver);
		}

		/// <summary>
		/// Hides declare and drop at once, then enqueues seven steps: reset the models and deal,
		/// open the pool's first card, reveal the wildcard, play the star effect, sort the hand,
		/// show the collating button, and finally set the drop button and store the join-game
		/// snapshot. The hand and both table cards come from PokerCalculate's guidance helpers, not
		/// from evt.
		/// </summary>
		private void onRcvDealCards (IEvent evt)
		{
			// 13 cards per seat and 80 cards in the deck are fixed for this guidance round.
			int dealCardCount = 13;
			int bottomCardCount = 80;
			
			List<GG_PokerCard> cards = PokerCalculate.GetGuidanceHandCards ();
			GG_PokerCard jokerCard = PokerCalculate.GetGuidanceOneCard (1, 2);
			GG_PokerCard firstPoolCard = PokerCalculate.GetGuidanceOneCard (3, 8);
			
			_showDeclareBtn (false, false);
			_visibleDropBtn (false);
			int posId = m_model.GetPosIdByUserId (m_userBaseInfo.GetUserId ());
			int seatId = m_model.GetSeatIdByUserId (m_userBaseInfo.GetUserId ());
			// An empty scripted hand means the local user only watches: no hand is stored and
			// IsMyselfPlaying becomes false.
			bool isSelfPlaying = cards.Count > 0;

			// This runs inside the first queued step, not when the event arrives, so the models
			// are cleared only after earlier queued steps have finished.
			CtrlCallback0 _updateHandcardsAndClear = () =>        
			{
				_cardModel.ClearTableCardModel ();
				tableState.SetRoundState(RoundStateType.DEALING_CARDS);

				// 设置玩家托管状态
				tableState.IsTrusteed = false;

				// 设置其他玩家显示牌背牌数量
				for (int i = 0; i < ObdaVel.Table.Rummy.TableDefines.TABLE_MAX_PLAYER_NUM; i++) {
					_cardModel.SetPlayerPokerNum (i, dealCardCount);
				}

				// 设置翻牌cache
				_cardModel.SetWildcardPoker (PokerCalculate.ConverGGPokerToPoker (jokerCard));
				_cardModel.PushPoolPoker (PokerCalculate.ConverGGPokerToPoker (firstPoolCard));

				// 设置牌库牌数
				_cardModel.DeckCardsNum = bottomCardCount;

				// 设置手牌
				if(isSelfPlaying) {	
					List<Poker_Card.Rummy.Poker> newComb = PokerCalculate.ConverGGPokersToPokers (cards);
					_cardModel.SetHandcardPokers (newComb);	
				}

				// 设置玩家状态
				tableState.IsMyselfPlaying = isSelfPlaying;
			};

			// Reads the hand back from the card model, so it must run after
			// _updateHandcardsAndClear; startHandCardsAndDeal keeps that order inside a single
			// step.
			CmdHandlerV _startDealCards = (string tag, object ext) =>
			{            
				// 生成手牌并开始发牌
				var handcards = _cardModel.GetHandcards ();
				_cardModel.MarkWildcardFlag (handcards);
				int handcardNum = dealCardCount;
				object [] objs = {
					handcards
				};
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_DEAL_CARDS, objs);
			};

			CmdHandlerV startHandCardsAndDeal = (string tag, object ext) =>
			{
				_updateHandcardsAndClear ();
				_startDealCards (string.Empty, null);
			};
			_enqueueCtrlCmd (startHandCardsAndDeal, "handCardsAndDeal");
			
			// 牌堆顶牌展示 && 牌库底牌堆翻开到牌堆上
			CmdHandlerV _openFirstPoker = (string tag, object ext) =>
			{
				var pokerCache = _cardModel.PeekPoolPoker ();	
				_cardModel.MarkWildcardFlag (pokerCache);
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_PLAY_OPEN_FIRST_POOL_POKER_ANI, pokerCache);
			};
			_enqueueCtrlCmd (_openFirstPoker, "_openFirstPoker");
			
			// 翻开 && 移动牌堆底牌
			CmdHandlerV _openWildcardPoker = (string tag, object ext) =>
			{
				var pokerCache = _cardModel.GetWildcardPoker ();
				_cardModel.MarkWildcardFlag (pokerCache);
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_PLAY_CREATE_JOKER_POKER_ANI, pokerCache);
			};
			_enqueueCtrlCmd (_openWildcardPoker, "_openWildcardPoker");
			
			// 牌堆底牌财神标识特效
			CmdHandlerV _markWildcardPoker = (string tag, object ext) =>
			{
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI);
			};			
			_enqueueCtrlCmd (_markWildcardPoker, "_markWildcardPoker");

			// 手牌排序
			CmdHandlerV _sortHandcards = (string tag, object ext) =>
			{
				m_dispatcher.Dispatch (ButtonCtrlEvent.CMD_SORT_HANDCARDS);
			};
			_enqueueCtrlCmd (_sortHandcards, "_sortHandcards");

			CmdHandlerV _showCollatingBtn = (string tag, object ext) =>
			{
				m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN, true);
			};
			_enqueueCtrlCmd (_showCollatingBtn, "_showCollatingBtn");

			// Runs last in the deal. The drop cost is 20 × blind (blind 10 gives 200) and is set
			// only for a playing local user. Each player's current position is stored as
			// joinGamePosId, and the players become the join-game snapshot that the game-over
			// report reads.
			CmdHandlerV _storeJoinGamePlayerInfo = (string tag, object ext) =>
			{
				m_dispatcher.Dispatch (GuidanceMaskMediator.EventType.GetCard);
				if (tableState.IsMyselfPlaying) {
					// 只有在自己参与游戏的情况下 会发牌到手牌且会显示drop按钮
					long value = 20L * m_model.GetRoomInfo ().Blind;
					_cardModel.CurDropNum = value;
					_showDropBtn ((long)value);
				}

				// 保存进入时在桌住玩家数据 用于血战车战结束时对人员状态操作
				var allJoinPlayers = m_model.GetPlayers ();
				foreach (var pair in allJoinPlayers) {
					var userid = pair.Key;
					var user = pair.Value;
					
					user.joinGamePosId = m_model.GetPosIdByUserId (userid);
				}
				m_model.SetJoinGamePlayers (allJoinPlayers);
			};
			_enqueueCtrlCmd (_storeJoinGamePlayerInfo, "_storeJoinGamePlayerInfo");
		}

		/// <summary>
		/// Enqueues two steps. The first sets the round to waiting-for-draw, hides declare, sets up
		/// the local user's draw, enables the draw area and starts the turn timer. The second hands
		/// over to activeMyself for the local seat.
		/// </summary>
		private void onRcvActivePlayer (IEvent evt)
		{			
			var request = evt.data as GG_ActivePlayerRequest;			
			CmdHandlerV activeUser = (string tag, object ext) =>
			{
				tableState.SetRoundState (RoundStateType.WAITING_PLAYER_DRAW_CARD);
				var posId = m_model.GetPosIdByUserId (request.userId);

				_showDeclareBtn (false, false); 

				var isMyslef = isMyself (request.userId) && 0 == posId;
				var isPoolCardCanDig = request.isPoolCardCanDig;
				var bShowGroupLight = false;							
				// The player-state branch checks ownership only, while isMyslef above also needs
				// position 0.
				if (isMyself (request.userId)) {
					tableState.PlayerState = PlayerStateType.WAIT_FOR_DRAW_CARD;
					// The declare check runs even when trusteed, so the declare button can appear;
					// only the highlight is skipped while trusteed. If not trusteed, a declarable
					// hand lights up as is, and otherwise the group search decides.
					if (isPoolCardCanDig) {
						var canDeclare = _checkCanDeclareBeforeDrawPoker ();
						if (!tableState.IsTrusteed) {
							if (canDeclare) {
								bShowGroupLight = true;
							} else {
								bShowGroupLight = _checkHandPokerGroupWhileActiveSelf ();
							}
						}
					}
				} else {
					tableState.PlayerState = PlayerStateType.COMPLETED;
					_updateMyselfInfoTips (false, PlayerInfoTipsType.DealerPostCardTips);
					m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_CLEAR_HAND_CARD_GROUP_LIGHT);
				}

				// 设置摸牌区可摸
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] {
					isMyslef,
					isPoolCardCanDig,
					bShowGroupLight
				});
				// The (int) cast drops any fractional part of WaitDrawCardTime before it is passed
				// on as seconds.
				activePlayer (posId, 0, (int)m_model.GetTimeConfig ().WaitDrawCardTime);
			};			
			_enqueueCtrlCmd (activeUser, "activeUser");

			CmdHandlerV activeSelfPlayer = (string tag, object ext) =>
			{
				var posId = m_model.GetPosIdByUserId (request.userId);
				if (isMyself (request.userId) && posId == 0) {
					activeMyself ();
				}
			};
			_enqueueCtrlCmd (activeSelfPlayer, "activeSelfPlayer");
		}
		
		/// <summary>
		/// Enqueues four steps in order: take the card, push the new combination to the view, start
		/// the post-card wait with a declare check, and auto-declare when the draw was automatic.
		/// </summary>
		private void onRcvPlayerDrawCard (IEvent evt)
		{
			var request = evt.data as GG_PlayerDigCardRequest;
			CmdHandlerV _drawCard = (string tag, object ext) =>
			{
				tableState.SetRoundState (RoundStateType.PLAYER_IS_DRAWING_CARD);

				_updateMyselfInfoTips (false, PlayerInfoTipsType.DealerPostCardTips);

				// 取牌(事件响应)后关闭牌堆摸牌能力
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] {
					false
				});
				var posId = m_model.GetPosIdByUserId (request.userId);
				var drawPoker = PokerCalculate.ConverGGPokerToPoker (request.card);
				var isMyselfOpt = isMyself (request.userId);
				// The seat's card count goes up by one in both branches below.
				_cardModel.PlayerPokerNumIncrement (posId);
				// A positive digType means the card came from the discard pool. The pool's own top
				// card is popped and used in place of request.card, and the next top card is
				// shown. Otherwise the card came from the deck: request.card is used and
				// DeckCardsNum drops by one, for example 80 to 79.
				if (request.digType > 0) {
					// 摸牌区							
					drawPoker = _cardModel.PopPoolPoker ();	
					var pokerTop = _cardModel.PeekPoolPoker ();			
					var poolPokerNum = _cardModel.GetPoolPokerNum ();	
					_cardModel.MarkWildcardFlag (pokerTop);
					_cardModel.MarkWildcardFlag (drawPoker);
					if (posId == 0 && isMyselfOpt) {
						// 更新手牌管理model
						_updateHandcardModelByDrawPoker (drawPoker);
					}
					object[] objs = {
						posId,
						pokerTop,
						drawPoker,
						poolPokerNum,
						isMyselfOpt
					};
					m_dispatcher.Dispatch (SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, objs);
				} else {
					// 牌堆
					var poolPokerNum = --_cardModel.DeckCardsNum;			
					_cardModel.MarkWildcardFlag (drawPoker);
					if (posId == 0 && isMyselfOpt) {
						// 更新手牌管理model						
						_updateHandcardModelByDrawPoker (drawPoker);
					}
					object[] objs = {
						posId,
						drawPoker,
						poolPokerNum,
						isMyselfOpt
					};
					m_dispatcher.Dispatch (SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, objs);
				}
				// Discarding is enabled only for the local seat at position 0.
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, isMyselfOpt && 0 == posId);

				if (isMyselfOpt) {
					// The drop cost after a draw is DropRatioAfterDrawn × blind; for example, a
					// ratio of 40 with blind 10 gives 400.
					long value = m_model.DropRatioAfterDrawn * m_model.GetRoomInfo ().Blind;
					_cardModel.CurDropNum = value;
					_showDropBtn ((long)value);
					_showDeclareBtn (false, false);
				}
			};			
			_enqueueCtrlCmd (_drawCard, "_drawCard");
			
			CmdHandlerV _updateModelComb = (string tag, object ext) =>
			{
				var posId = m_model.GetPosIdByUserId (request.userId);
				var isMyslef = isMyself (request.userId);
				if (posId == 0 && isMyslef) {
					// 刷新model - 发送消息
					_updatePokerModelComb (tag, ext);
				}	
			};			
			_enqueueCtrlCmd (_updateModelComb, "_updatePokerModelComb");

			// Sets the round to waiting-for-post and starts the seat's post timer. The local seat
			// at position 0 also triggers the guidance mask's Sort step. The declare button is
			// shown after the check only when the draw was not automatic.
			CmdHandlerV _waitForPostCard = (string tag, object ext) =>
			{
				tableState.SetRoundState (RoundStateType.WAITING_PLAYER_POST_CARD);
				var posId = m_model.GetPosIdByUserId (request.userId);
				// 手牌可活动
				float lefttime = m_model.GetTimeConfig ().WaitPostCardTime;
				var isMyslef = isMyself (request.userId);	

				_activeForPlayerPostCard (posId, lefttime, isMyslef);
				var isMyself0Operation = isMyslef && 0 == posId;
				if (isMyself0Operation) {
					m_dispatcher.Dispatch (GuidanceMaskMediator.EventType.Sort);
				}
				// 需要客户端判断declare (指导局控制的牌 不需要进行是否能够declare的判定)
				if (isMyslef) {
					var bCanDeclare = _checkCanDeclare ();
					if (!tableState.IsAutoDrawPoker) {
						_showDeclareBtn (bCanDeclare, bCanDeclare);
					}
				}
			};			
			_enqueueCtrlCmd (_waitForPostCard, "_waitForPostCard");

			// After an automatic draw at the local seat, this clicks declare once and clears
			// IsAutoDrawPoker, so the click is not repeated.
			CmdHandlerV _judgeAutoDeclare = (string tag, object ext) =>
			{
				var isMyslef = isMyself (request.userId);
				var posId = m_model.GetPosIdByUserId (request.userId);
				if (posId == 0 && isMyslef && tableState.IsAutoDrawPoker) {
					m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_AUTO_CLICK_DECLARE_BTN);
					tableState.IsAutoDrawPoker = false;
				}
			};
			_enqueueCtrlCmd (_judgeAutoDeclare, "_judgeAutoDeclare");
		}

		/// <summary>
		/// Enqueues the discard step, then pushes the local hand combination to the view.
		/// </summary>
		private void onRcvPlayerPostCard (IEvent evt)
		{
			var request = evt.data as GG_PlayerPostCardRequest;			
			CmdHandlerV _postCard = (string tag, object ext) =>
			{
				tableState.SetRoundState (RoundStateType.PLAYER_IS_POSTING_CARD);
				tableState.PlayerState = PlayerStateType.POSTING_CARD;
				m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);
				_showDeclareBtn (false, false);
				var posId = m_model.GetPosIdByUserId (request.userId);
				var postPoker = PokerCalculate.ConverGGPokerToPoker (request.card);
				var isMyslef = isMyself (request.userId);	
				
				_cardModel.MarkWildcardFlag (postPoker);
				_cardModel.PushPoolPoker (postPoker);
				_cardModel.PlayerPokerNumDecrement (posId);

				// The local combination is changed here only when the local seat is trusteed.
				if (posId == 0 && isMyslef && tableState.IsTrusteed) {
					// 更新手牌管理model					
					_updateHandcardModelByPostPoker (postPoker);
				}
				var poolPokerNum = _cardModel.GetPoolPokerNum ();
				m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);

				// The discard animation event goes out for other players and for trusteed local
				// discards; a manual local discard gets no EVENT_POST_POKER from here.
				if (posId != 0 || !isMyslef || tableState.IsTrusteed) {
					object[] objs = {
						posId,
						postPoker,
						poolPokerNum,
						isMyslef
					};
					m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_POST_POKER, objs);
				}
			};
			_enqueueCtrlCmd (_postCard, "_postCard");

			CmdHandlerV _updatePokerGroupComb = (string tag, object ext) =>
			{
				var posId = m_model.GetPosIdByUserId (request.userId);
				var isMyslef = isMyself (request.userId);
				if (posId == 0 && isMyslef) {
					// 刷新model - 发送消息
					_updatePokerModelComb (tag, ext);
				}	
			};			
			_enqueueCtrlCmd (_updatePokerGroupComb, "_updatePokerGroupComb");
		}

		/// <summary>
		/// The declaring winner is always taken as the logged-in user, not from evt. data[0] holds
		/// the card groups and data[1] the declared card. The drop or change-room button is set at
		/// once. Four steps follow: rebuild the hand model, animate the discard, play the winner's
		/// head effect, and start the others' declare countdown.
		/// </summary>
		private void onRcvPlayerWinDeclare (IEvent evt)
		{
			var data = evt.data as object[];
			var userId = System.Convert.ToInt32 (GlobalUserBaseInfo.GetInstance ().GetUserInfo ().userID);	

			var cardGroup = data [0] as List<PB_CardGroup>;
			var gg_declareCard = data [1] as GG_PokerCard;
			if (tableState.IsMyselfPlaying) {
				_visibleDropBtn (false);
			} else {
				_showChangeRoomBtn ();
			}
			
			CmdHandlerV _updateModelComb = (string tag, object ext) =>
			{
				// 先更新model，为了进行换牌操作
				tableState.SetRoundState (RoundStateType.DECLARING);
				var declarePoker = PokerCalculate.ConverGGPokerToPoker (gg_declareCard);
				_cardModel.MarkWildcardFlag (declarePoker);
				_cardModel.PushPoolPoker (declarePoker);
				var posId = m_model.GetPosIdByUserId (userId);
				var isMyslef = isMyself (userId);
				if (posId == 0 && isMyslef) {
					// 更新model ——》最后将model推送，刷新手牌view
					var wildPoker = _cardModel.GetWildcardPoker ();					
					// On failure this step only logs and returns; the later queued steps still
					// run.
					var model = PokerCalculate.MakeModelGroupFromPBCardGroup (cardGroup, wildPoker);
					if (model == null) {
						TFDebugLog.Error ("[onRcvPlayerWinDeclare]MakeModelGroupFromPBCardGroup failed. invalid new model comb");
						return;
					}										
					// The declared card is appended as a one-card Invalid group with
					// InvalidCardNum 1, so the sorted view holds the server's groups plus that
					// card.
					PokerModelGroup minGroup = new PokerModelGroup ();
					minGroup.Cards.Add (declarePoker);
					minGroup.Type = PokerModelType.Invalid;
					model.ModelGroups.Add (minGroup);
					model.InvalidCardNum = 1;
					
					var arrMarkWildcard = new List<Poker_Card.Rummy.Poker> ();
					model.GetRefOfPokers (arrMarkWildcard);
					_cardModel.MarkWildcardFlag (arrMarkWildcard);

					m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_CLEAR_HANDCARD_MODEL_COMB);
					m_dispatcher.Dispatch (HandCardCtrlEvent.CMD_TRY_DO_SORT_ANIMATION, model);	 // 行为	
				}	
			};			
			_enqueueCtrlCmd (_updateModelComb, "_updatePokerModelComb");

			CmdHandlerV _discardCard = (string tag, object ext) =>
			{
				// 播放弃牌动画
				var declarePoker = PokerCalculate.ConverGGPokerToPoker (gg_declareCard);
				_cardModel.MarkWildcardFlag (declarePoker);
				// This stays 0 when the declarer is not the local seat or the hand is empty;
				// otherwise it is the last hand index.
				var indexToRemove = 0;
				var posId = m_model.GetPosIdByUserId (userId);
				var pokerTopNum = _cardModel.GetPoolPokerNum ();			
				var isMyslef = isMyself (userId);
				if (posId == 0 && isMyslef) {
					var pokerPosUserCache = _cardModel.GetHandcards ();
					if (pokerPosUserCache != null && pokerPosUserCache.Count > 0) {
						indexToRemove = pokerPosUserCache.Count - 1;
					}
					// 最后一张牌为declare的那张牌，需要删除，最后将对model的操作推送
					var modelComb = _cardModel.GetHandcardComb ();

					if (modelComb != null && modelComb.ModelGroups.Count > 0) {
						var lastGroupIndex = modelComb.ModelGroups.Count - 1;
						var lastGroup = modelComb.ModelGroups [lastGroupIndex];
						var cards = lastGroup.Cards;
						// The last group is removed only when it is a single card equal to the
						// declared card, which matches the group added in the previous step.
						if (cards != null && cards.Count == 1 && cards [0].isEqual (declarePoker)) {
							modelComb.ModelGroups.RemoveAt (lastGroupIndex);
						}				
					}
				}
				object[] objs = {
					posId,
					declarePoker,
					pokerTopNum,
					indexToRemove,
					isMyslef
				};
				m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_POST_DECLARE_POKER, objs); 
			};			
			_enqueueCtrlCmd (_discardCard, "_discardCard");
			
			CmdHandlerV _winnerDeclare = (string tag, object ext) =>
			{
				// 播放胜利者的头像特效（环绕）
				var posId = m_model.GetPosIdByUserId (userId);
				var isMyslef = isMyself (userId);
				m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
				object[] objs = {
					posId,				
					isMyslef
				};
				m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, objs);
				if (isMyslef) {
					// 能操作手牌
					_enableOperateHandPoker (true);		
				}
			};
			_enqueueCtrlCmd (_winnerDeclare, "_winnerDeclare");

			// Starts a declare countdown on every other player's seat, skipping the local seat
			// when the local user is not playing. Then, if the declarer is local, playing ends for
			// them. Otherwise a still-playing local user gets the declare button and a sort by
			// point.
			CmdHandlerV _waitOthersDeclare = (string tag, object ext) =>
			{
				// 播放其余玩家declare倒计时动画
				float declareTime = m_model.GetTimeConfig ().WaitLoserDeclareTime;				
				_updateMyselfInfoTips (true, PlayerInfoTipsType.WaitForOthersDeclare, declareTime);
				var allPlayers = m_model.GetPlayers ();
				foreach (var pair in allPlayers) {
					var id = pair.Key;
					if (id != userId) {
						var posId = m_model.GetPosIdByUserId (id);
						// 非游戏玩家不管
						if (posId == 0 && isMyself (id) && !tableState.IsMyselfPlaying) {
							continue;
						}
						_showWaitDeclare (posId, declareTime);
					}
				}

				var isCachePlayerMyself = isMyself (userId);
				if (isCachePlayerMyself) {
					tableState.IsMyselfPlaying = false;
				} else if (tableState.IsMyselfPlaying) {
					_showDeclareBtn (true);
					m_dispatcher.Dispatch (ButtonCtrlEvent.CMD_SORT_HANDCARDS, InvalidCardSortType.SortByPoint);
				}
			};			
			_enqueueCtrlCmd (_waitOthersDeclare, "_waitOthersDeclare");
		}

		/// <summary>
		/// One step: shows the complete flag on the declaring loser's seat. If that loser is local,
		/// it also hides declare, stops the post wait, ends playing, unlocks the hand and shows the
		/// change-room button.
		/// </summary>
		private void onRcvPlayerLoseDeclare (IEvent evt)
		{
			var request = evt.data as GG_PlayerLoseDeclareRequest;
			CmdHandlerV _loserDeclare = (string tag, object ext) =>
			{
				// 隐藏当前这个玩家的倒计时动画
				var posId = m_model.GetPosIdByUserId (request.userId);
				var my = isMyself (request.userId);
				_showCompleteFlag (posId);
				if (my) {
					_showDeclareBtn (false, false); 
					m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
					tableState.IsMyselfPlaying = false;
					_enableOperateHandPoker (true);
					_showChangeRoomBtn ();
				}
			};			
			_enqueueCtrlCmd (_loserDeclare, "_loserDeclare");
		}
		   
		private void onRcvGameOver (IEvent evt)
		{			
			var request = evt.data as RummyGuidance_GameOverRequest;
			_showChangeRoomBtn ();
			_showDeclareBtn (false, false);
			_showDiscardBtn (false);
			_showCollatingBtn (false);
			_enableOperateHandPoker (false);
			// Both lists are cleared before the steps run, so stand-ups recorded during this
			// balancing start from an empty list.
			m_model.ClearLastScoringPlayers ();
			m_model.ClearStandupPlayersFollowGameOver ();
			CmdHandlerV _beginBalancing = (string tag, object ext) =>
			{
				// _checkScoringPlayerStandup tests for BALANCING, so stand-ups are collected only
				// from this step onward.
				tableState.SetRoundState (RoundStateType.BALANCING);
				tableState.IsMyselfPlaying = false;
				_showChangeRoomBtn ();
			};
			_enqueueCtrlCmd (_beginBalancing, string.Empty);		

			CmdHandlerV _winnerHeadAnimation = (string tag, object ext) =>
			{
				// gameoverType 1 plays the winner's head effect here, and 2 shows the tie tip in
				// the next step.
				var gameoverType = request.gameoverType;
				// 胜利
				if (gameoverType == 1) {
					var winPosId = m_model.GetPosIdByUserId (request.winnerId);
					var winAccount = request.winAccount;
					var winisMyself = isMyself (request.winnerId);
					m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
					object[] objs = {
						winPosId,
						winAccount,
						winisMyself
					};
					m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, objs);
				}
			};
			_enqueueCtrlCmd (_winnerHeadAnimation, "_winnerHeadAnimation");

			CmdHandlerV _tieBalancing = (string tag, object ext) =>
			{
				var gameoverType = request.gameoverType;
				if (gameoverType == 2) {	
					m_dispatcher.Dispatch (PlayerInfoCtrlEvent.EVENT_TIE_BALANCING_TIPS);
				}
			};
			_enqueueCtrlCmd (_tieBalancing, "_tieBalancing");

			// Builds the report, copies each reported player's final chips into the players
			// dictionary and records the scoring players. It then refreshes every seat, starts the
			// score countdown, shows the report and clears the round data.
			CmdHandlerV _startBalancing = (string tag, object ext) =>
			{
				// 播放结算动画
				_showGroupBtn (false);
				var l_reprotData = _parseFinalReportData (request);

				Dictionary<int, UserInfo> dAllPlayer = m_model.GetPlayers ();
				if (l_reprotData == null || dAllPlayer == null) {
					return;
				}
				List<int> LArr_scoringPlayers = new List<int> ();
				var isMyselfScoring = false;
				foreach (var info in l_reprotData) {
					var userid = info.m_userId;
					if (LArr_scoringPlayers != null) {
						LArr_scoringPlayers.Add (userid);
					}
					if (isMyself (userid)) {						
						isMyselfScoring = true;
					}

					UserInfo user_info = null;
					var exist = dAllPlayer.TryGetValue (userid, out user_info);
					if (exist && user_info != null) {
						user_info.amount = info.m_finalChips;
					}
				}
				
				m_model.SetPlayers (dAllPlayer);
				// 更新scoring标识位
				m_model.SetLastScoringPlayers (LArr_scoringPlayers);
				foreach (var info in dAllPlayer.Values) {
					m_dispatcher.Dispatch (SeatViewEvent.EVENT_UPDATE_USERINFO, info);
				}

				// This same WaitScoringTime also restarts the per-seat timers in the final step.
				int leftSecondes = m_model.GetTimeConfig ().WaitScoringTime;
				StartScoreCountDown (leftSecondes);
				object[] objs = { 
					l_reprotData, 		// 人员奖惩数据					
					leftSecondes, 		// 倒计时
					request.gameoverType, // 比赛结果
					isMyselfScoring,      // 当前玩家是不是计分                   
				};    
				// 计分界面弹出
				m_dispatcher.Dispatch (FinalReportCtrlEvent.EVENT_APPERA_FINAL_REPORT, objs);
				
				// 计分板显示后清除牌局数据
				_cardModel.ClearTableCardModel ();
				m_model.ClearLastJoinGamePlayerInfo ();
				m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW);
				m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW);
				m_dispatcher.Dispatch (TableCtrlEvent.EVENT_RESET_SEAT_VIEW);
				m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_UPDATE_CHIP_POOL_VIEW, 0);
			};
			_enqueueCtrlCmd (_startBalancing, "_startBalancing");

			// Enqueued last so it reads the scoring list that _startBalancing has just stored.
			_enqueueCtrlCmd (_updateAllScoringStatus, "GameOver_updateScoreStatus");
		}

		private void onRcvPlayerChipsChanged (IEvent evt)
		{	
			// Only acts when the local user is seated. The new chip amount from evt.data is stored
			// on the local player and sent with the position; bMyselft is true only at position 0.
			if (m_model.IsMyselfSitdown ()) {
				var info = m_model.GetPlayers () [m_userBaseInfo.GetUserId ()];
				var posId = m_model.GetPosIdByUserId (info.userid);
				var updateUserChips = info.amount = (long)evt.data;			
				var bMyselft = posId == 0 ? true : false;
				object[] objs = { 
					posId, 
					updateUserChips, 
					bMyselft
				};
				m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_UPDATE_PLAYER_CHANGE_CHIPS, objs);
			}
		}	

		/// <summary>
		/// Builds a UserInfo from the event. idInTable is 0 for the local user and 4 for anyone
		/// else.
		/// </summary>
		private void onRcvPlayerSitdown (IEvent evt)
		{			
			var request = evt.data as UserBaseInfo;
			
			var userId = System.Convert.ToInt32 (request.userID);			
			var bMyself = isMyself (userId);
			var userInfo = new UserInfo ();
			userInfo.userid = userId;
			userInfo.idInTable = bMyself ? 0 : 4;
			userInfo.userName = request.userName;
	
			CtrlCallback0 updateModel = () =>
			{
				var allPlayers = m_model.GetPlayers ();
				if (!allPlayers.ContainsKey (userInfo.userid)) {
					allPlayers.Add (userInfo.userid, userInfo);
					m_model.SetPlayers (allPlayers);
				}				
			};
			CmdHandlerV normalSitdownAction = (string tag, object ext) =>
			{				
				var posId = m_model.GetPosIdByUserId (userInfo.userid);
				tableState.SetSittingState (SittingStateType.RunningNormalSittingDownAction);
				_playerSitdown (posId, userInfo, false, true);		
				_OnUpdateUserInfo (request);
			};

			// Called directly below rather than queued, so the seat appears at once. A user
			// already in the players dictionary changes nothing; otherwise the user is added, the
			// sitting action is marked as running, the sit-down event is dispatched and the
			// profile is refreshed.
			CmdHandlerV _sitdown = (string tag, object ext) =>
			{
				var allPlayers = m_model.GetPlayers ();
				if (allPlayers.ContainsKey (userId)) {
					foreach (var pair in m_model.GetPlayers ()) {
					}
					return;
				}
				updateModel ();
				normalSitdownAction (tag, ext);
			};
			// 桌上添加人 - 动画&特效播放等		
			_sitdown ("normalSitdown", null);
		}
	}
}
