/*
 * Turns table-server messages into table and card model updates and view events, and runs the
 * login and reconnect sequence for one card table. Network messages arrive on
 * tableState.FSMDispatcher. updateListeners adds or removes all of those listeners as one set.
 * Many handlers capture the decoded request in closures and queue them with _enqueueCtrlCmd, so
 * model changes and animations run in order. A few run at once when the round is READY or UNREADY.
 * Session setup is a chain: session open sends the token login, its reply sends enter-area, and a
 * successful enter-area reply requests a room flush; the pushed snapshot then rebuilds the table
 * through five queued _flushRoom steps. Connection failures and failed replies all go to
 * _handleNetworkError, which shares a retry flag and counter in NetworkStateModel with two named
 * TimerManager timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Table;
using ObdaVel.Table.Rummy;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.UI;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using ObdaVel.Lobby;
using ObdaVel.Personal;
using ObdaVel.HttpService;
using ObdaVel.Json;
using ObdaVel.DiamondWinner;

namespace Gaple.Table {
    /// <summary>
    /// 处理接受网络服务器消息并通知游戏状态，并发送游戏请求.
    /// </summary>
    public class ServiceMsgHandler : IServiceMsgHandler {
        /// <summary>
        /// 登录状态机被反射器反射的时候执行构造函数，需要此默认构造器
        /// </summary>
        public ServiceMsgHandler() {
        }

        // 收到连接失败
        private void _handleConnectFailed (int errCode) {
            // Connect failures take the same path as every other table network error, so they draw
            // on the same retry flag and counter as token, enter-room and flush-room failures.
            _handleNetworkError (errCode);
        }

        // 处理网络连接断开消息，
        private void _handleNetworkError (int errCode) {
            // Chooses a retry budget by whether the table has finished its first entry. In game it
            // uses TABLE_IN_GAME_TRY_RECONNECT_TIMES and shows the reconnect spinner. Before entry
            // it uses TABLE_ENTER_TRY_RECONNECT_TIMES with no spinner. Each call falls into one of
            // three cases: no retry is running, so one starts; a retry is running with attempts
            // left, so the next attempt is scheduled; or the budget is spent, so the handler gives
            // up.
            if (_gSceneStatus.IsEnterTableInitCompleted) { // 游戏中
                // The first error of an outage lands here. Errors produced by the retries
                // themselves arrive with the flag already set and fall to the branches below.
                if (!NetworkStateModel.IsTableServiceTryReconnecting) {
                    TryReconnect (NetworkStateModel.TABLE_IN_GAME_TRY_RECONNECT_TIMES); // 尝试重连
                    UpdateReconnectView (); // 显示重连转圈
                } else if (_isCanReconnect ()) {
                    // Trace with a budget of 3. TryReconnect sets the counter to 3. Each delayed
                    // attempt lowers the counter before reopening the session, and each failed
                    // reopen comes back here while the counter is 2, then 1. After the third
                    // failed attempt the counter is 0, _isCanReconnect is false, and the else
                    // branch ends the retry.
                    _tryReconnect (); // 开始重连
                } else {
                    // Giving up in game stops the spinner's timeout timer first, then clears the
                    // retry state, then asks the main flow to leave the table.
                    _stopReconnectLoadingTimer (); // 重连定时器停止
                    _reconnectCompleted (); // 重连完成
                    // 返回大厅
                    m_dispatcher.Dispatch (MainEvent.CMD_TABLE_NETWORK_DISCONNECT);
                }
            } else { // 尚未进入游戏
                // Before entry neither the spinner nor the timeout timer was started, so giving up
                // only needs _reconnectCompleted.
                if (!NetworkStateModel.IsTableServiceTryReconnecting) {
                    this.TryReconnect (NetworkStateModel.TABLE_ENTER_TRY_RECONNECT_TIMES);
                } else if (this._isCanReconnect ()) {
                    _tryReconnect ();
                } else {
                    _reconnectCompleted ();
                    // The weak-network code is stored before CMD_ENTER_TABLE_INIT_INFO_COMPLETE is
                    // dispatched, so the handler of that command can read why entry failed.
                    // onRcvFlushRoom stores SUCCESS before dispatching the same command.
                    this._gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.FAILED_WEAK_NETWORK;
                    this.m_dispatcher.Dispatch (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
                }
            }
        }

        // 处理用户令牌登录失败
        private void _handleUserTokenFailed (int errCode) {
            // Token-login failures are treated like a dropped connection. This includes a failed
            // send, reported as -1, and a missing reply header, reported as 101.
            _handleNetworkError (errCode);
        }

        // 处理进入房间失败的请求
        private void _handleEnterRoomFailed (int errCode) {
            // Enter-room failures end up here. Exceptions are chip shortage and full room, which
            // onApplyEnterAreaResp handles itself.
            _handleNetworkError (errCode);
        }

        // 处理刷新房间失败的请求
        private void _handleFlushRoomFailed (int errCode) {
            // Used for a failed flush-room send and for any flush-room reply error other than 104,
            // which re-sends enter-area instead.
            _handleNetworkError (errCode);
        }

        /// <summary>
        /// 尝试重连网络服务器
        /// </summary>
        /// <param name="times">重连的次数</param>
        public void TryReconnect (int times) {
            // The flag must be set before _tryReconnect runs, because _isCanReconnect requires it.
            // A times value of 0 or less leaves the flag set but schedules no attempt.
            NetworkStateModel.IsTableServiceTryReconnecting = true;
            NetworkStateModel.TableServiceReconnectTimes = times;
            _tryReconnect ();
        }

        // 尝试和服务器重连
        private void _tryReconnect () {
            // Unregistering the delay timer before registering it again keeps at most one pending
            // attempt under the shared timer name, even when errors arrive back to back.
            _stopReconnectProcess ();
            if (_isCanReconnect ()) {
                _startReconnectProcess ();
            }
        }

        // 启动重连延时定时器
        private void _startReconnectProcess () {
            // When this timer calls _reconnectProcess, the budget is checked again rather than
            // trusted from the moment of registration.
            TimerManager.Instance.Register (Table_Reconnect_Delay_Timer, 1, 1, null, this._reconnectProcess);
        }

        // 停止重连
        private void _stopReconnectProcess () {
            TimerManager.Instance.UnRegister (Table_Reconnect_Delay_Timer);
        }

        // 重连尝试
        private void _reconnectProcess () {
            // The counter drops before the session is reopened, so any error the reopen produces
            // is judged against the reduced budget.
            if (_isCanReconnect ()) {
                NetworkStateModel.TableServiceReconnectTimes--;
                // The old session is closed before a new one opens. Both session-open handlers in
                // this class answer a new session by sending the token login again.
                this.m_service.CloseSession ();
                this.m_service.OpenSession ();
            }
        }

        // 是否可以重连
        private bool _isCanReconnect () {
            // True only while a retry is active and at least one attempt remains. A counter of 0
            // or below ends the retry.
            return NetworkStateModel.IsTableServiceTryReconnecting && NetworkStateModel.TableServiceReconnectTimes > 0;
        }

        // 重连完成
        private void _reconnectCompleted () {
            // Puts the shared retry state back to idle and cancels any pending attempt. It does
            // not touch the spinner's timeout timer, so in-game callers stop that timer
            // separately.
            NetworkStateModel.IsTableServiceTryReconnecting = false;
            NetworkStateModel.TableServiceReconnectTimes = 0;
            _stopReconnectProcess ();
        }

        // 更新游戏中进入重连的显示
        public void UpdateReconnectView () {
            // Hides the current loading view and shows the network-error one. Twice
            // TABLE_TRY_RECONNECT_SECONDES is passed as the last loading argument, while the
            // timeout timer started below is registered with TABLE_TRY_RECONNECT_SECONDES itself.
            LoadingHelper.Instance.HideLoading (true);
            LoadingHelper.Instance.ShowNormalLoading (Language.Instance.getStringWithKey ("CommonPopView.NetWorkErrTopTips"), true, null, null, NetworkStateModel.TABLE_TRY_RECONNECT_SECONDES * 2);
            this._startReconnectLoadingTimer ();
            // The spinner ends with whichever comes first: a completed room flush, handled by
            // _flushRoomComplete, or _onReconnectTimeout from the timer. Each of them removes this
            // listener, so it fires at most once per outage.
            this.m_dispatcher.AddListener (TableCtrlEvent.EVENT_FLUSH_ROOM_INFO_COMPLETE, this._flushRoomComplete);
        }

        // 启动定时器，加载超时定时器（掉线超时）
        private void _startReconnectLoadingTimer () {
          // Registered under its own name, separate from the delay timer, so stopping an attempt
          // does not cancel the overall timeout, and the reverse.
          TimerManager.Instance.Register (Table_Reconnect_Timeout_Timer, 1, NetworkStateModel.TABLE_TRY_RECONNECT_SECONDES, null, this._onReconnectTimeout);
        }

        // 停止定时器，加载超时定时器
        private void _stopReconnectLoadingTimer () {
            TimerManager.Instance.UnRegister (Table_Reconnect_Timeout_Timer);
        }

        // 重连超时：移除刷新房间的监听，
        // 如果仍在重连中，结束重连并返回大厅
        private void _onReconnectTimeout () {
            // The listener is removed first, so a room flush that completes after the timeout no
            // longer runs _flushRoomComplete.
            this.m_dispatcher.RemoveListener (TableCtrlEvent.EVENT_FLUSH_ROOM_INFO_COMPLETE, _flushRoomComplete);
            // If a flush already ended the retry, the flag is clear and nothing more happens.
            // Otherwise the outage is treated as final and the player leaves the table.
            if (NetworkStateModel.IsTableServiceTryReconnecting) {
                _reconnectCompleted ();
                this.m_dispatcher.Dispatch (MainEvent.CMD_TABLE_NETWORK_DISCONNECT);
            }
        }

        // 刷新房间完成后结束重连，隐藏转圈
        private void _flushRoomComplete (IEvent evt) {
            // Runs when onRcvFlushRoom reports a finished flush. The timeout timer is stopped
            // before the retry state is cleared, so _onReconnectTimeout cannot fire for this
            // outage afterwards.
            this.m_dispatcher.RemoveListener (TableCtrlEvent.EVENT_FLUSH_ROOM_INFO_COMPLETE, this._flushRoomComplete);
            this._stopReconnectLoadingTimer ();
            this._reconnectCompleted ();
            LoadingHelper.Instance.HideLoading (true);
        }
        /// <summary>
        /// 以下_flushRoomXXX 是将方法拆分，避免在一个area方法体内，内容过于冗长
        /// 由于时序的控制，都将方法注册到cmdhandler队列，让这些方法顺序执行 ,意思是将一个函数体拆分成多个函数
        /// </summary>

        private void _flushRoomUpdateModels (string tag, System.Object obj) {
            // First of five queued flush steps. It rebuilds the table and card models from a full
            // room snapshot. Every later step reads the models it fills, so it must run before
            // them.
            GG_GameMsg.GG_FlushRoomRequest request = obj as GG_GameMsg.GG_FlushRoomRequest;
            // A message of another type leaves request null, and the step does nothing. The later
            // flush steps repeat the same guard.
            if (obj == null || request == null) {
                return;
            }
            // 游戏定时器时间
            TimeConfig timeConfig = this.m_model.GetTimeConfig();
            // The five server durations become the defaults for later countdowns. Examples are
            // WaitDrawCardTime in onRcvActivePlayer, WaitPostCardTime after a draw, and
            // WaitScoringTime at game over.
            timeConfig.WaitDrawCardTime = request.active1Sec;
            timeConfig.WaitPostCardTime = request.active2Sec;
            timeConfig.WaitScoringTime = request.distributSec;
            timeConfig.WaitLoserDeclareTime = request.declareSec;
            timeConfig.WaitPrepareTime = request.waitGameSec;
            this.m_model.SetTimeConfig(timeConfig);
            // 保存游戏状态
            RoundStateType gameStatus = _getRoundStateFromGame(request.gameStatus);
            this.tableState.SetRoundState(gameStatus);
            // 桌子和房间内容
            this.m_model.ClearTableModel();
            this._cardModel.ClearTableCardModel();
            // 房间信息
            RoomInfo roominfo = this.m_model.GetRoomInfo();
            roominfo.Blind = request.smallBlind;
            roominfo.RoomType = (Room_Type)request.roomType;
            roominfo.DeskType = (Desk_Type)request.deskType;
            this.m_model.SetRoomInfo(roominfo);
            // 设置掉落比例
            this.m_model.DropRatioBeforeDrawn = request.dropScore1;
            this.m_model.DropRatioAfterDrawn = request.dropScore2;
            // 最小带入
            this.m_model.SetMinCarray(request.minCarry);
            // 万能牌
            ObdaVel.Poker_Card.Rummy.Poker wildcardPoker = PokerCalculate.ConverGGPokerToPoker(request.jokerCard);
            this._cardModel.SetWildcardPoker(wildcardPoker);
            // 弃牌池
            List<GG_GameMsg.GG_PokerCard> arrPokers = request.cardPool;
            // The pool list may be absent. In that case the pool cleared above stays empty.
            if (null != arrPokers) {
                this._cardModel.SetPoolPokers(arrPokers);
            }
            // 牌堆长度
            this._cardModel.DeckCardsNum = request.bottomCardCount;
            // 筹码池长度
            this._cardModel.CurrentChipPool = request.chipsPool;

            // Seat 0 is the first seat for a pure spectator. If the local player is in the list,
            // the loop replaces it with their own seat.
            this.m_model.SetFirstSeatId(0);
            int myself = -1;
            // All seated players, keyed by user id. A repeated id in the snapshot would make
            // Dictionary.Add throw.
            Dictionary<int, UserInfo> mapPlayer = new Dictionary<int, UserInfo>();
            List<GG_GameMsg.GG_PlayerInfo> arrPlayer = request.player;
            for (int i = 0; i < arrPlayer.Count; i++) {
                GG_GameMsg.GG_PlayerInfo pb_GG_PlayerInfo = arrPlayer[i];
                // Player names arrive as bytes and are decoded with Encoding.Default, the same
                // decoding used for sit-down names.
                UserInfo userInfo = new UserInfo (pb_GG_PlayerInfo.id, pb_GG_PlayerInfo.seatNumber, pb_GG_PlayerInfo.totalChips, System.Text.Encoding.Default.GetString (pb_GG_PlayerInfo.name));
                mapPlayer.Add (pb_GG_PlayerInfo.id, userInfo);
                if (isMyself (pb_GG_PlayerInfo.id)) {
                    // myself keeps the list index of the local player, not their seat. It is used
                    // after the loop to read their status entry; -1 means they are not seated.
                    myself = i;
                    // 以自己的座位作为首位
                    this.m_model.SetFirstSeatId (pb_GG_PlayerInfo.seatNumber);
                }
            }
            // Stored before the loops below, which look up positions with GetPosIdByUserId.
            this.m_model.SetPlayers (mapPlayer);
            // 参与游戏的人
            Dictionary<int, UserInfo> mapJoinGamePlayer = new Dictionary<int, UserInfo>();
            // Holds at most one entry. That entry is the first in-game player, in ingamePlayer
            // order, who is also seated and not waiting for the next game, mapped to their current
            // position. It is the reference point for working out everyone's round position.
            Dictionary<int, int> dicSelfUserInfo = new Dictionary<int, int>();
            List<GG_GameMsg.PB_IngamePlayer> arrIngamePlayer = request.ingamePlayer;
            if (null != arrIngamePlayer) {
                for (int i = 0; i < arrIngamePlayer.Count; i++) {
                    GG_GameMsg.PB_IngamePlayer pb_ingamePlayer = arrIngamePlayer[i];
                    UserInfo userInfo = new UserInfo ();
                    // An in-game player who is no longer seated gets a minimal UserInfo built from
                    // the id and seat number in the in-game entry.
                    if (!mapPlayer.TryGetValue (pb_ingamePlayer.userId, out userInfo)) {
                        userInfo = new UserInfo (pb_ingamePlayer.userId, pb_ingamePlayer.seatNum);
                    }
                    mapJoinGamePlayer.Add (pb_ingamePlayer.userId, userInfo);
                    // 记录第一个仍在游戏中的参照玩家的位置
                    for (int j = 0; j < arrPlayer.Count; j++) {
                        GG_GameMsg.GG_PlayerInfo pb_GG_PlayerInfo = arrPlayer[j];
                        if (pb_GG_PlayerInfo.id != pb_ingamePlayer.userId) {
                            continue;
                        }
                        // Once a reference is found, every later match is skipped.
                        if (dicSelfUserInfo.Count > 0) {
                            continue;
                        }
                        // The low four bits of status carry the player state. Higher bits hold
                        // flags such as 0x80, which is read elsewhere as the trustee flag.
                        GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus playerStatus = (GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus) (pb_GG_PlayerInfo.status & 0XF);
                        if (playerStatus != GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_WAIT_NEXT_GAME) {
                            dicSelfUserInfo.Add (userInfo.userid, this.m_model.GetPosIdByUserId (userInfo.userid));
                        }
                    }
                }
                // 根据与参照玩家的座位差，计算每位参与游戏玩家的位置
                foreach (KeyValuePair<int, int> tpl in dicSelfUserInfo) {
                    int userid = tpl.Key;
                    int oldJoinGameId = tpl.Value;
                    int oldTableId = mapJoinGamePlayer[userid].idInTable;
                    foreach (KeyValuePair<int, UserInfo> user in mapJoinGamePlayer) {
                        int offset = user.Value.idInTable - oldTableId; // 计算位置差
                        offset = (offset + oldJoinGameId + TableDefines.TABLE_MAX_PLAYER_NUM) % TableDefines.TABLE_MAX_PLAYER_NUM;
                        user.Value.joinGamePosId = offset;
                    }
                }
                this.m_model.SetJoinGamePlayers (mapJoinGamePlayer);
                foreach (KeyValuePair<int, UserInfo> tpl in mapJoinGamePlayer) {
                    // Players with neither a head id nor a head url are registered for a profile
                    // update. _OnUpdateJoinGameUserInfo writes that update into the join-game map.
                    if (tpl.Value.headid == 0 && string.IsNullOrEmpty (tpl.Value.headurl)) {
                        this.m_playerInfoModel.RegisterPlayerInfoMsgHandler (tpl.Value.userid, this, this._OnUpdateJoinGameUserInfo, true);
                    }
                }
            }
            // 设置手牌
            List<GG_GameMsg.GG_PlayerInfo> arrPtrPlayer = request.player;
            // Hand-card counts are keyed by position, so they are set only after the first seat
            // and the player map are in place.
            foreach (GG_GameMsg.GG_PlayerInfo pb_PlayerInfo in arrPtrPlayer) {
                int posId = this.m_model.GetPosIdByUserId (pb_PlayerInfo.id);
                this._cardModel.SetPlayerPokerNum (posId, pb_PlayerInfo.handCardCount);
            }
            // 设置本玩家的手牌
            // 如果没有参与游戏，则拉取得到的手牌为0，直接设置会出问题
            List<ObdaVel.Poker_Card.Rummy.Poker> arrHandPokers = PokerCalculate.ConverGGPokersToPokers(request.handCard);
            this._cardModel.SetHandcardPokers(arrHandPokers);
            // 设置庄
            int dealerPosId = this.m_model.GetPosIdBySeatId (request.dealerIndex);
            this.m_model.SetLastDealerPosId(dealerPosId);
            // 设置玩家状态
            this.tableState.IsMyselfPlaying = false;
            this.tableState.IsTrusteed = false;
            if (myself >= 0 && myself < arrPlayer.Count) {
                GG_GameMsg.GG_PlayerInfo pb_PlayerInfo = arrPlayer[myself];
                this.tableState.SetSittingState(SittingStateType.Sitting);
                // Bit 0x80 of status is the trustee flag. _flushRoomUpdateViews reads the same bit
                // for every seat.
                this.tableState.IsTrusteed = (pb_PlayerInfo.status & 0X80) > 0;
                // The local player waits for a draw or a post only when their seat is the active
                // seat in the matching round state. Every other case, including an active seat
                // below 0, leaves them COMPLETED.
                if (this.tableState.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD) {
                    if (pb_PlayerInfo.seatNumber == request.currentActiveSeat && request.currentActiveSeat >= 0) {
                        this.tableState.PlayerState = PlayerStateType.WAIT_FOR_DRAW_CARD;
                    } else {
                        this.tableState.PlayerState = PlayerStateType.COMPLETED;
                    }
                } else if (this.tableState.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD) {
                    if (pb_PlayerInfo.seatNumber == request.currentActiveSeat && request.currentActiveSeat >= 0) {
                        this.tableState.PlayerState = PlayerStateType.WAIT_FOR_POST;
                    } else {
                        this.tableState.PlayerState = PlayerStateType.COMPLETED;
                    }
                } else {
                    this.tableState.PlayerState = PlayerStateType.COMPLETED;
                }

                GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus playerStatus = (GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus) (pb_PlayerInfo.status & 0XF);
                // Playing needs both a round in progress and the PLAYER_PLAYING state. A player
                // who dropped or waits for the next game stays a spectator in this round's views.
                if (isRoundProcessing () && playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_PLAYING) {
                    this.tableState.IsMyselfPlaying = true;
                }
            }
        }
        /// <summary>
        /// Second flush step. It clears every table view and pop-up before the room header and the
        /// change-room button are shown again, so views from the old state do not mix with the
        /// rebuilt ones.
        /// </summary>
        private void _flushRoomInitViews (string tag, System.Object obj) {
            GG_GameMsg.GG_FlushRoomRequest request = obj as GG_GameMsg.GG_FlushRoomRequest;
            if (obj == null || request == null) {
                return;
            }
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_PLAYERINFO_VIEW);
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW);
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW);
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_SEAT_VIEW);
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_BUTTON_VIEWS);
            this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_REMOVE_TABLE_POP_VIEWS);
            RoomInfo roomInfo = this.m_model.GetRoomInfo ();
            this.m_dispatcher.Dispatch ("Play_Update_Room_Info", roomInfo);
            _showChangeRoomBtn();
        }
        // 玩家信息更新,使其映射到座位区transform上，更新userInfo，更新座位区信息的显示
        private void _flushRoomMakePlayers (string tag, System.Object obj) {
            // Third flush step. Each seated player is sat down with needDelay true. Only the local
            // player gets the sit-down animation, and only when they are not playing in the
            // current round.
            ObdaVel.UI.LoadingHelper.Instance.HideLoading(true);
            Dictionary<int, UserInfo> players = this.m_model.GetPlayers ();
            foreach (KeyValuePair<int, UserInfo> tpl in players) {
                int key = tpl.Key;
                int posId = this.m_model.GetPosIdByUserId (key);
                bool showAni = !this.tableState.IsMyselfPlaying && this.isMyself (key);
                this._playerSitdown (posId, tpl.Value, true, showAni);
            }
            // 批量注册
            List<int> userIdList = new List<int> (players.Keys);
            // One batch registration asks for profile updates for every seated player. Each reply
            // goes to _OnUpdateUserInfo, which refreshes that seat.
            this.m_playerInfoModel.BatchRegisterPlayerInfoMsgHandler (userIdList, this, true, this._OnUpdateUserInfo, null);
        }
        private void _flushRoomUpdateViews (string tag, System.Object obj) {
            GG_GameMsg.GG_FlushRoomRequest request = obj as GG_GameMsg.GG_FlushRoomRequest;
            if (obj == null || request == null) {
                return;
            }
            // Fourth flush step, which drives every view from the models filled in the first step.
            // roundProcessing is read once here from the restored round state.
            bool roundProcessing = isRoundProcessing();
            // 请求刷新进度条
            if (!roundProcessing) {
                // Outside a round the activity progress data is requested; inside a round it is
                // not.
                this._requestPlayPokerProgressData();
            }
            // 只有游戏在进行中，才会显示庄家标志和赢家标志
            if (roundProcessing) {
                int dealerPosId = this.m_model.GetLastDealerPosId();
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_UPDATE_DEALER, dealerPosId);
            }
            // 更新筹码池
            this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_UPDATE_CHIP_POOL_VIEW, _cardModel.CurrentChipPool);
            // 牌池
            ObdaVel.Poker_Card.Rummy.Poker wildcardPoker = _cardModel.GetWildcardPoker ();
            // 这里也要标记哪一张牌组合了万能牌
            this._cardModel.MarkWildcardFlag (wildcardPoker);

            // The deck count is shown only during a round; otherwise the deck view gets 0.
            int bottomCardNum = 0;
            if (roundProcessing) {
                bottomCardNum = _cardModel.DeckCardsNum;
            }
            object[] obj1 = new object[] { wildcardPoker, bottomCardNum };
            this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_UPDATE_DECK_VIEW, obj1);
            if (roundProcessing) {
                // During a round the pool's top card and pool count are shown. The wildcard flag
                // is set first, so the view can mark a wildcard on top.
                ObdaVel.Poker_Card.Rummy.Poker poolPoker = this._cardModel.PeekPoolPoker ();
                int poolPokerNum = this._cardModel.GetPoolPokerNum ();
                this._cardModel.MarkWildcardFlag (poolPoker);
                object[] obj2 = { poolPoker,poolPokerNum};
                this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, obj2);
                // 整理手牌
                if (tableState.IsMyselfPlaying) {
                    this.m_dispatcher.Dispatch (ButtonCtrlEvent.CMD_SORT_HANDCARDS);
                }
                // 本玩家弃牌状态
                List<GG_GameMsg.GG_PlayerInfo> arrPlayer = request.player;
                foreach (GG_GameMsg.GG_PlayerInfo pb_GG_PlayerInfo in arrPlayer) {
                    int posId = this.m_model.GetPosIdByUserId (pb_GG_PlayerInfo.id);
                    bool isMyself = this.isMyself (pb_GG_PlayerInfo.id);
                    // Only the local player's entry at position 0 is examined. A raw status equal
                    // to 4 shows the drop state on the hand, and then the search stops.
                    if (posId == 0 && isMyself) {
                        bool isDrop = pb_GG_PlayerInfo.status == 4;
                        if (isDrop) {
                            this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_DROP_STATE);
                        }
                        break;
                    }
                }
                // 更新玩家手牌数量
                Dictionary<int, UserInfo> players = this.m_model.GetPlayers ();
                foreach (KeyValuePair<int, UserInfo> tpl in players) {
                    int posId = this.m_model.GetPosIdByUserId (tpl.Key);
                    int pokerNum = this._cardModel.GetPlayerPokerNum (posId);
                    object[] dicInfo = new object[] { posId, pokerNum };
                    this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_UPDATE_HAND_POKER_NUM, dicInfo);
                }
                // The trustee robot on each seat follows bit 0x80 of that player's status. The
                // local mask follows the IsTrusteed value restored in the first step.
                List<GG_GameMsg.GG_PlayerInfo> arrActive = request.player;
                foreach (GG_GameMsg.GG_PlayerInfo pb_PlayerInfo in arrActive) {
                    int posId = this.m_model.GetPosIdByUserId (pb_PlayerInfo.id);
                    bool isTrustee = (pb_PlayerInfo.status & 0x80) > 0;
                    this._updateTrusteeRobotVisible (posId, isTrustee);
                }
                this._updateTrusteeMaskVisible (this.tableState.IsTrusteed);

            }

            // Drawing and posting are disabled and the declare button hidden first. The branches
            // below enable them again only for the active seat's phase.
            this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] { false });
            this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);
            this._showDeclareBtn (false,false);
            // The collating button follows IsMyselfPlaying, so spectators never get it.
            this._showCollatingBtn (tableState.IsMyselfPlaying);
            // 显示当前游戏状态的可以操作按钮
            if (tableState.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD) {
                // An active seat below 0 means no seat is active, so no countdown or draw option
                // is shown.
                if (request.currentActiveSeat >= 0) {
                    int posId = this.m_model.GetPosIdBySeatId (request.currentActiveSeat);
                    // The snapshot's timeLeft is used, not the configured WaitDrawCardTime, so the
                    // countdown resumes from where the server is.
                    this.activePlayer (posId, 0, request.timeLeft);
                    int activeUserId = this.m_model.GetUserIdBySeatId (request.currentActiveSeat);
                    bool isThisMyselfInSeatPos = this.isMyself (activeUserId) && 0 == posId;
                    bool isPoolCardCanDig = request.isPoolCardCanDig;
                    bool isNeedCheckDiscard = false;
                    // The pool-card hint is worked out only when the local player is the active
                    // seat at position 0 and the pool card may be taken. If declaring right after
                    // taking it is possible, the hint is on. Otherwise the hint depends on whether
                    // the pool card fits a group in the hand. While trusteed the hint stays off,
                    // but _checkCanDeclareBeforeDrawPoker still runs and may show the declare
                    // button.
                    if( isMyself(activeUserId) && posId == 0 && isPoolCardCanDig ) {
                        bool canDeclare = this._checkCanDeclareBeforeDrawPoker();
                        if (!this.tableState.IsTrusteed) {
                            if( canDeclare ) {
                                isNeedCheckDiscard = true;
                            }
                            else {
                                isNeedCheckDiscard = this._checkHandPokerGroupWhileActiveSelf();
                            }
                        }
                    }
                    // The three flags, in order: the local player may draw, the pool card may be
                    // taken, and the pool card should be hinted.
                    this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] {
                        isThisMyselfInSeatPos,
                        isPoolCardCanDig, isNeedCheckDiscard,
                    });
                }
            } else if (tableState.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD) {
                if (request.currentActiveSeat >= 0) {
                    int posId = this.m_model.GetPosIdBySeatId (request.currentActiveSeat);
                    bool isSelf = this.isMyself (this.m_model.GetUserIdBySeatId (request.currentActiveSeat));
                    // In the post phase the active seat gets the post countdown. The local player
                    // gets posting and the hand highlight only when they are that seat at position
                    // 0.
                    this._activeForPlayerPostCard (posId, request.timeLeft, isSelf);
                    int activeUserId = this.m_model.GetUserIdBySeatId (request.currentActiveSeat);
                    bool isMyself = this.isMyself (activeUserId) && 0 == posId;
                    this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, isMyself);
                    this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SHOW_HADNCARD_AREA_LIGHT_TIP, isMyself);
                    // The active local player sees either the declare button, when the hand
                    // already forms a winning set, or the discard button, never both.
                    if (isMyself) {
                        bool canDeclare = this._checkCanDeclare();
                        _showDeclareBtn(canDeclare, canDeclare);
                        _showDiscardBtn(!canDeclare);
                    }
                }
            }
            // 更新座位区玩家状态，是否托管、是否聊天、是否表情、是否开宝箱、是否弃牌
            this.updateSeatButtonsState("FlushRoom", null);
            // currentScore takes the local player's score from the snapshot and prices the drop
            // button further down.
            int currentScore = 0;
            List<GG_GameMsg.GG_PlayerInfo> arrPlayerStatus = request.player;
            foreach (GG_GameMsg.GG_PlayerInfo pb_GG_PlayerInfo in arrPlayerStatus) {
                int posId = this.m_model.GetPosIdByUserId (pb_GG_PlayerInfo.id);
                GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus playerStatus = (GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus) (pb_GG_PlayerInfo.status & 0XF);
                // A seat waiting for the next game, or one that dropped, counts as watching, but
                // only while a round runs. Between rounds nobody is shown as watching.
                bool isWatching = playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_WAIT_NEXT_GAME || GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_DROP == playerStatus;
                if ( !roundProcessing ) {
                    isWatching = false;
                }
                this.updatePlayerWatchState(posId, isWatching);
                if( this.isMyself(pb_GG_PlayerInfo.id) && posId == 0 ) {
                    currentScore = pb_GG_PlayerInfo.score;
                }
            }

            // 更新玩家信息状态
            this._updateMyselfInfoTips(tableState.RoundState == RoundStateType.DECLARING, PlayerInfoTipsType.WaitForOthersDeclare, request.timeLeft);

            if (this.tableState.IsMyselfPlaying ) {
                // 如果是等待胡牌，隐藏弃牌按钮
                if (this.tableState.RoundState == RoundStateType.DECLARING) {
                    // 在别人胡牌的时候，隐藏可弃牌节点
                    this._visibleDropBtn(false);
                }
                else {
                    // Drop cost = score x blind. For example, a score of 20 at a blind of 100
                    // gives 2000, which is stored in CurDropNum and shown on the drop button.
                    long curDrop = currentScore * this.m_model.GetRoomInfo().Blind;
                    this._cardModel.CurDropNum = curDrop;
                    this._showDropBtn(curDrop);
                }
            } else {
                this._showChangeRoomBtn();
            }
            // 显示玩家信息中的开始倒计时
            if (this.tableState.RoundState == RoundStateType.READY) {
                // In READY a positive timeLeft resumes the start countdown; flag 1 selects the
                // start branch of _updateWaitGameStart.
                if( request.timeLeft > 0 ) {
                    this._updateWaitGameStart(1, request.timeLeft);
                }
            }
            // 更新玩家胡牌与结算状态
            List<GG_GameMsg.GG_PlayerInfo> arrActive1 = request.player;
            foreach (GG_GameMsg.GG_PlayerInfo pb_PlayerInfo in arrActive1) {
                int posId = this.m_model.GetPosIdByUserId (pb_PlayerInfo.id);
                bool isMyself = this.isMyself (pb_PlayerInfo.id);
                GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus playerStatus = (GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus) (pb_PlayerInfo.status & 0xF);
                // Each seat's declare status is cleared before the branch below may show a fresh
                // one, so no seat keeps a stale mark.
                this._hideDeclareStatus(posId);
                // In DECLARING, a seat that already declared shows the complete flag and can
                // handle its hand. A seat still playing shows the declare countdown, and if it is
                // the local player, also the declare button.
                if (this.tableState.RoundState == RoundStateType.DECLARING) {

                    if (playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_DECLARE) {
                        this._enableOperateHandPoker(true);
                        this._showCompleteFlag(posId);
                    }
                    else if (playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_PLAYING) {
                        this._showWaitDeclare(posId, request.timeLeft);
                        if (isMyself) {
                            this._showDeclareBtn(true,false);
                        }
                    }
                } else if (this.tableState.RoundState == RoundStateType.BALANCING) {
                    // In BALANCING, other seats that are unready or waiting for the next game show
                    // complete, and every other seat shows the scoring timer. The local seat
                    // instead resumes the score countdown.
                    if( !isMyself ) {
                        if (playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_UNREADY ||
                            playerStatus == GG_GameMsg.GG_PlayerInfo.EnumPlayerStatus.PLAYER_WAIT_NEXT_GAME) {
                            this._showCompleteFlag(posId);
                        }
                        this.UpdateScoringStatus(posId, request.timeLeft);
                    }
                    else {
                        this.UpdateScoreCountDown(request.timeLeft);
                        this.StartScoreCountDown(request.timeLeft);
                        // When neither final report view exists under the scene's dynamic root,
                        // the local player is handled as having closed the report. A close request
                        // event is sent, and the wait-for-next-round tip and the local complete
                        // flag are shown.
                        if( null != LoadResourcePrefabHelper.Instance() ) {
                            Transform sceneRoot = LoadResourcePrefabHelper.Instance().GetCurScenceDynamicObj();
                            if( null != sceneRoot ) {
                                if( null == sceneRoot.GetComponentInChildren<FinalReportView>(true) &&null == sceneRoot.GetComponentInChildren<FinalReportDetailInfoView>(true)) {
                                    this.m_dispatcher.Dispatch("Send_Apply_Close_Final_Report_Event");
                                    this._updateMyselfInfoTips(true, PlayerInfoTipsType.WaitForNextRound, request.timeLeft);
                                    this._showCompleteFlag(0);
                                }
                            }
                        }   
                    }
                    
                } else {
                    // Outside declaring and balancing the score countdown is reset, and in READY
                    // or UNREADY every seat shows complete.
                    this.UpdateScoreCountDown(0);
                    if (tableState.RoundState == RoundStateType.READY || tableState.RoundState == RoundStateType.UNREADY) {
                        this._showCompleteFlag(posId);
                    }
                }
            }
            if( this.tableState.RoundState == RoundStateType.DECLARING ) {
                // applyDeclareSeatnum is a seat number, so it is turned into a position before the
                // winner's declare mark is placed.
                int applyWinnerPosId = this.m_model.GetPosIdBySeatId(request.applyDeclareSeatnum);
                this._setWinnerDeclareVisible(applyWinnerPosId, true);
            }

        }
        /// <summary>
        /// Last flush step. It acts only when the draw phase belongs to the local player at
        /// position 0.
        /// </summary>
        private void _flushRoomActiveSelfPlayer (string tag, System.Object ext) {
            GG_GameMsg.GG_FlushRoomRequest request = ext as GG_GameMsg.GG_FlushRoomRequest;
            if (ext == null || request == null) {
                return;
            }
            if (tableState.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD) {
                if (request.currentActiveSeat >= 0) {
                    int posId = this.m_model.GetPosIdBySeatId (request.currentActiveSeat);
                    int activeUserId = this.m_model.GetUserIdBySeatId (request.currentActiveSeat);
                    if (this.isMyself (activeUserId) && 0 == posId) {
                        this.activeMyself ();
                    }
                }
            }
        }
        #region Inject field management
        /// <summary>
        /// Filled by the StrangeIoC injector after construction, as is every [Inject] member below.
        /// None of them is set yet inside the constructor.
        /// </summary>
        [Inject (ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView {
            get;
            set;
        }
        [Inject]
        public ITableModel m_model {
            get;
            set;
        }
        [Inject]
        public ITableCardModel _cardModel {
            get;
            set;
        }
        // 主要通过这个成员向服务器发送游戏请求
        [Inject]
        public ITableFacade m_facade {
            get;
            set;
        }
        // 这里主要获得userID
        [Inject]
        public IUserBaseInfoModel m_userBaseInfo {
            get;
            set;
        }
        /// <summary>
        /// Context dispatcher. It carries every view and command event this handler raises. The
        /// cross-context dispatcher below is used only to listen for chip changes.
        /// </summary>
        [Inject (ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_dispatcher {
            get;
            set;
        }
        [Inject (ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher {
            get;
            set;
        }
        /// <summary>
        /// Holds the round and player state, the command queue behind _enqueueCtrlCmd, and
        /// FSMDispatcher, on which all table network messages arrive.
        /// </summary>
        [Inject]
        public ITableState tableState {
            get;
            set;
        }
        // 牌桌网络会话服务
        [Inject]
        public ITableService m_service {
            get;
            set;
        }
        /// <summary>
        /// Player profile store. This handler registers per-user callbacks on it, and Clear removes
        /// all of them.
        /// </summary>
        [Inject]
        public IPlayerInfoMgr m_playerInfoModel {
            get;
            set;
        }
        /// <summary>
        /// IsEnterTableInitCompleted decides between in-game and entry handling of network errors.
        /// LastEnterRoomFailedCode reports how entry ended.
        /// </summary>
        [Inject]
        public ISceneStatus _gSceneStatus {
            get;
            set;
        }
        [Inject]
        public IChatModel m_chatModel {
            get;
            set;
        }
        [Inject]
        public IMyPostingTipsContorller m_tipsContorller {
            get;
            set;
        }

        [Inject]
        public IActivityCenterModel m_activityModdel {
            get;
            set;
        }

        [Inject]
        public IDiamondWinnerMainModel m_diamondModel {
            get;
            set;
        }
        #endregion

        // 初始化函数挂载到网络，会监听网络包
        public void Init () {
            // Removing before adding keeps each handler registered only once, even if Init runs
            // twice.
            this.updateListeners (false);
            this.updateListeners (true);

            // Paired with the false call in Clear.
            GameDataHttpService.GetInstance ().RegisterEnterCountDispatcher (this.m_dispatcher, true);
        }

        public void Clear () {
            // Undoes Init: listeners, player-info callbacks and the HTTP registration, then any
            // reconnect state and its pending attempt.
            updateListeners (false);
            this.m_playerInfoModel.UnRegisterAllPlayerInfoHandler ();

            GameDataHttpService.GetInstance ().RegisterEnterCountDispatcher (this.m_dispatcher, false);
            _reconnectCompleted();
        }

        #region one function
        /// <summary>
        /// 解析扑克队列
        /// </summary>
        private bool _tryParsePokerGroup(List<GG_GameMsg.PB_CardGroup> pbGroup , out List<ObdaVel.Poker_Card.Rummy.Poker> singlePokers , out List<List<ObdaVel.Poker_Card.Rummy.Poker>> pokerGroups ) {
            // A null list gives false and null outputs. Callers ignore the result and check only
            // m_pokerGroup for null.
            if (null == pbGroup) {
                pokerGroups = null;
                singlePokers = null;
                return false;
            }
            pokerGroups = new List<List<ObdaVel.Poker_Card.Rummy.Poker>>();
            singlePokers = new List<ObdaVel.Poker_Card.Rummy.Poker>();
            foreach (GG_GameMsg.PB_CardGroup group in pbGroup) {
                List<ObdaVel.Poker_Card.Rummy.Poker> cards = PokerCalculate.ConverGGPokersToPokers(group.cards);
                // Type 0 groups are not valid melds, so their cards are pooled into one loose
                // list, while every other type keeps its cards as one group. Example: groups of
                // types 1, 0 and 2 yield two groups, and the type-0 cards become singles.
                if (group.type == 0) {
                    // 无效组的牌，放到单牌集合里
                    singlePokers.AddRange(cards);
                } else {
                    pokerGroups.Add(cards);
                }
            }
            return true;
        }

        /// <summary>
        /// 解析玩家个人信息（头像 、姓名等）
        /// </summary>
        private bool _tryGetUserProfile(int userId, ReportData userData) {
            // Profiles come from the join-game players, not the seated map. A player removed from
            // the seated map by a stand-up since the deal can still be found.
            Dictionary<int, UserInfo> players = this.m_model.GetJoinGamePlayers();
            UserInfo info = null;
            bool isSuccess = players.TryGetValue(userId, out info);
            if (isSuccess && (null != info) && (null != userData) ) {
                userData.m_name = info.userName;
                userData.m_headId = info.headid;
                userData.m_headUrl = info.headurl;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 解析结算面板数据
        /// </summary>
        private List<ReportData> _parseFinalReportData(GG_GameMsg.GG_GameOverRequest request) {
            // Builds the final report rows from a game-over message. The winner comes first, if
            // winnerId is positive, then each loser. Every row is placed by its joinGamePosId and
            // carries the player's chips from playerChips.
            int userId = 0;
            List<ReportData> arrData = new List<ReportData>();
            userId = request.winnerId;
            // Winner 数据解析
            if (userId > 0) {
                ReportData data = new ReportData();
                UserInfo info = new UserInfo();
                bool isSuccess = this.m_model.GetJoinGamePlayers().TryGetValue(userId, out info);
                // A winner missing from the join-game map is logged and left out.
                if (!isSuccess || null == info) {
                    TFDebugLog.Error("Players info is not have final report winner , UID : " , userId);
                } else {
                    data.m_posid = info.joinGamePosId;
                    data.m_userId = userId;
                    data.m_score = request.winnerScore;
                    data.m_randomPokerScore = request.winnerCardScore;
                    data.m_bIsWinner = true;
                    data.m_balanceChips = request.winAccount;
                    data.m_finalChips = this._getFinalCarryChips(request.playerChips, userId);
                    // Splits the winner's groups into melds and loose cards, then flags wildcards
                    // in both so the report can mark them.
                    this._tryParsePokerGroup(request.winnerCardGroup, out data.m_randomPoker, out data.m_pokerGroup);
                    this._cardModel.MarkWildcardFlag(data.m_randomPoker);
                    if( null != data.m_pokerGroup ) {
                        for( int i = 0; i < data.m_pokerGroup.Count; i++ ) {
                            this._cardModel.MarkWildcardFlag(data.m_pokerGroup[i]);
                        }
                    }
                    // A winner without a profile is logged but still added. A loser in the same
                    // case is dropped further down.
                    isSuccess = this._tryGetUserProfile(userId , data);
                    if (!isSuccess) {
                        TFDebugLog.Error("Players info is not have final report winner , UID : " , userId);
                    }
                    arrData.Add(data);
                }
            }
            // Loser 数据解析
            for(int i=0; i<request.loserInfo.Count; i++) {
                GG_GameMsg.GG_LoserInfo loserInfo = request.loserInfo[i];
                userId = loserInfo.userId;
                // Loser entries with a user id of 0 or below are ignored.
                if (userId <= 0) { continue; }
                ReportData data = new ReportData();
                UserInfo info = new UserInfo();
                bool isSuccess = this.m_model.GetJoinGamePlayers().TryGetValue(userId, out info);
                if (!isSuccess) {
                    TFDebugLog.Error("Players info is not have final report loser , UID : " , userId);
                    continue;
                }
                data.m_posid = info.joinGamePosId;
                data.m_userId = userId;
                data.m_score = loserInfo.score;
                data.m_randomPokerScore = loserInfo.cardScore;
                data.m_bIsWinner = false;
                // Any non-zero isDrop counts as dropped.
                data.m_bIsDrop = (loserInfo.isDrop == 0 ? false : true);
                data.m_balanceChips = loserInfo.loseAccount;
                data.m_finalChips = this._getFinalCarryChips(request.playerChips, userId);
                this._tryParsePokerGroup(loserInfo.cardGroup, out data.m_randomPoker, out data.m_pokerGroup);
                this._cardModel.MarkWildcardFlag(data.m_randomPoker);
                if (null != data.m_pokerGroup) {
                    for (int j = 0; j < data.m_pokerGroup.Count; j++) {
                        this._cardModel.MarkWildcardFlag(data.m_pokerGroup[j]);
                    }
                }
                isSuccess = this._tryGetUserProfile(userId , data);
                if (!isSuccess) {
                    TFDebugLog.Error("Players info is not have final report loser , UID : " , userId);
                    continue;       // 解析失败的数据要丢弃
                }
                arrData.Add(data);
            }
            return arrData;
        }

        /// <summary>
        /// 请求活动红点数据
        /// </summary>
        private void _QueryActivityRedPoint() {
            // Nothing is requested when the configuration switch is off.
            if (!GameCfgMgr.GetInstance ().IsActRedPointSwtich ()) { return; }
            Singleton<ActivityCenterHttpService>.Instance.RequestRedPoint ();
        }
        /// <summary>
        /// 从结算数据包中当前搜寻当前玩家的带入数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        private long _getFinalCarryChips(List<GG_GameMsg.GG_PlayerChips> list , int userid) {
            // Returns currentChips of the first matching entry, or 0 when the list is null or has
            // no entry for the user.
            if (null == list) { return 0; }
            foreach(GG_GameMsg.GG_PlayerChips chip in list) {
                if (chip.userId == userid) {
                    return chip.currentChips;
                }
            }
            return 0;
        }
        // 根据游戏状态切换客户端显示
        private RoundStateType _getRoundStateFromGame (int gameState) {
            RoundStateType state = RoundStateType.IDLE;
            // Only the low 16 bits are read, and each known state is a single bit value, so any
            // combined or unknown value maps to IDLE. Example: 0x10008 masks to 8 and gives
            // WAITING_PLAYER_DRAW_CARD, while 3 matches no case and gives IDLE.
            switch (gameState & 0XFFFF) {
                case 1:
                    state = RoundStateType.UNREADY;
                    break;
                case 2:
                    state = RoundStateType.READY;
                    break;
                case 4:
                    state = RoundStateType.DEALING_CARDS;
                    break;
                case 8:
                    state = RoundStateType.WAITING_PLAYER_DRAW_CARD;
                    break;
                case 16:
                    state = RoundStateType.WAITING_PLAYER_POST_CARD;
                    break;
                case 128:
                    state = RoundStateType.SHUFFLING_CARDS;
                    break;
                case 32:
                    state = RoundStateType.DECLARING;
                    break;
                case 64:
                    state = RoundStateType.BALANCING;
                    break;
                default:
                    state = RoundStateType.IDLE;
                    break;
            }
            return state;
        }
        /// <summary>
        /// 判断是否是自己
        /// </summary>
        private bool isMyself (int userId) {
            // Compares with the logged-in user's id from the base info model.
            return this.m_userBaseInfo.GetUserId () == userId;
        }

        // 更新玩家可以结算按钮
        public void UpdateScoringStatus(int posId, int leftSeconds) {
            // The model marks the seat as scoring only while time is left, so 0 clears it. The
            // seat timer event is sent only for seats that are not the local player's.
            this.m_model.SetPlayersScoring(posId, leftSeconds > 0);
            if (posId != this.m_model.GetPosIdByUserId(this.m_userBaseInfo.GetUserId())) {
                object[] obj = { posId, leftSeconds };
                this.m_dispatcher.Dispatch(SeatViewEvent.Update_Scoring_Timer_Event, obj);
            }
        }
        // 请求刷新结算倒计时
        public void UpdateScoreCountDown(int leftSeconds) {
            this.m_dispatcher.Dispatch(FinalReportCtrlEvent.EVENT_UPDATE_SCORE_COUNT_DOWN, leftSeconds);
        }
        // 请求刷新结算倒计时
        public void StartScoreCountDown(int leftSeconds) {
            this.m_dispatcher.Dispatch(PlayerInfoCtrlEvent.EVENT_START_SCORE_COUNT_DOWN, leftSeconds);
        }
        // 显示完成标志
        private void _showCompleteFlag(int posId) {
            // isMyself is true only for position 0 when the local player also maps to position 0,
            // so a spectator never treats position 0 as their own. The three methods below repeat
            // the same test.
            bool isMyself = ( (posId == 0) && (posId == m_model.GetPosIdByUserId(m_userBaseInfo.GetUserId())) );
            object[] obj = new object[] { posId , isMyself };
            m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, obj);
        }
        // 显示正在胡牌
        private void _showWaitDeclare(int posId , float declareTime) {
            bool isMyself = ((posId == 0) && (posId == m_model.GetPosIdByUserId(m_userBaseInfo.GetUserId())));
            object[] obj = new object[] { posId , declareTime , isMyself };
            m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_PLAY_WAIT_LOSER_DECLARE_COUNT_DOWN_ANI, obj);
        }

        // 隐藏胡牌状态
        private void _hideDeclareStatus(int posId) {
            bool isMyself = ((posId == 0) && (posId == m_model.GetPosIdByUserId(m_userBaseInfo.GetUserId())));
            object[] obj = new object[] { posId , isMyself };
            m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_HIDE_DECLARE_STATUS , obj);
        }
        /// <summary>
        /// 更新本局胡牌赢家的角标显示
        /// </summary>
        private void _setWinnerDeclareVisible(int posId , bool bVisible) {
            bool isMyself = ((posId == 0) && (posId == m_model.GetPosIdByUserId(m_userBaseInfo.GetUserId())));
            object[] obj = new object[] { posId , bVisible , isMyself };
            m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_SET_WINNER_DECLARE_FLAG_VISIBLE, obj);
        }
        // 更新开始游戏倒计时
        private void _updateWaitGameStart(int flag, int leftSecondes) {
            // A positive flag hides the local wait-for-next-round tip and starts the start
            // countdown. A flag of 0 or below stops the countdown.
            if (flag > 0) {
                _updateMyselfInfoTips(false, PlayerInfoTipsType.WaitForNextRound, -1);       // 自己的玩家信息状态取消显示
                m_dispatcher.Dispatch(PlayerInfoCtrlEvent.EVENT_START_GAME_BEGIN_COUNT_DOWN , leftSecondes);
            } else {
                m_dispatcher.Dispatch(PlayerInfoCtrlEvent.EVENT_STOP_GAME_BEGIN_COUNT_DOWN);
            }
        }

        // 记录在结算过程中站起的玩家
        private void _checkScoringPlayerStandup(int userId , int reason) {
            // Records a player who stands up during balancing or with reason 2, the reason that
            // also sets the below-minimum-chips bankrupt data in onRcvPlayerStandup. The list is
            // created on first use and written back to the model, so the game-over step can leave
            // these players out.
            if ( (tableState.RoundState == RoundStateType.BALANCING) || (reason == 2) ) {
                List<int> standupPlayersFollowGameOver = this.m_model.GetStandupPlayersFollowGameOver();
                if (null == standupPlayersFollowGameOver) {
                    standupPlayersFollowGameOver = new List<int>();
                }
                standupPlayersFollowGameOver.Add(userId);
                this.m_model.SetStandupPlayersFollowGameOver(standupPlayersFollowGameOver);
            }
        }

        // 去掉在结算过程中中途退出的玩家，剩下的全部显示结算
        private void _updateAllScoringStatus(string tag, object ext) {
            // Runs after game over. Players who stood up during balancing are removed from the
            // last scoring list, and each remaining player is shown scoring with the configured
            // WaitScoringTime. Example: scoring players 7, 9 and 12, with 9 standing up, leaves
            // timers for 7 and 12.
            List<int> standupPlayersFollowGameOver = this.m_model.GetStandupPlayersFollowGameOver();
            List<int> lasetScoringPlayers = this.m_model.GetLastScoringPlayers();
            if ((null != standupPlayersFollowGameOver) && (null != lasetScoringPlayers)) {
                foreach (int userId in standupPlayersFollowGameOver) {
                    lasetScoringPlayers.Remove(userId);
                }
            }
            if (null != lasetScoringPlayers) {
                int leftSeconds = this.m_model.GetTimeConfig().WaitScoringTime;
                foreach (int userId in lasetScoringPlayers) {
                    int posId = this.m_model.GetPosIdByUserId(userId);
                    UpdateScoringStatus(posId, leftSeconds);
                }
            }
        }

        private void updateSeatButtonsState(string tag, System.Object ext) {
        }

        // 更新玩家观战状态
        private void updatePlayerWatchState(int posId, bool bShow) {
            object[] obj = new object[] { posId, bShow };
            this.m_dispatcher.Dispatch(SeatViewEvent.Update_Player_Watch_State, obj);
        }

        private void activePlayer(int posId, int isPass, float leftOperSeconds) {
            object[] args = new object[] { posId, leftOperSeconds };
            this.m_dispatcher.Dispatch(SeatCtrlEvent.EVTNT_ACTIVITE_PLAYER, args);
        }

        private void _activeForPlayerPostCard(int posId, float leftSeconds, bool isSelf) {
            object[] args = new object[] { posId, leftSeconds, isSelf };
            this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_PLAY_WAIT_POST_POKER, args);
        }
        private void activeMyself() {
            if (this.tableState.IsTrusteed) {
                return;
            }
        }
        // 更新玩家信息状态
        private void _updateMyselfInfoTips(bool bShow, PlayerInfoTipsType type ,  float appearTime  = -1 ) {
            // appearTime is -1 when a caller passes no time.
            this.m_dispatcher.Dispatch("Update_PlayerInfo_Tips_Event", new object[] { bShow , type, appearTime});
        }
        // 玩家入座
        private void _playerSitdown(int posId, UserInfo info, bool needDelay, bool showAni) {
            // Decides how a player who sits down is shown. isChangingSeatRounding starts as
            // whether a round is running. A pending seat highlight is used up by the local player
            // here. If they are not at position 0, the highlight stays pending only when no round
            // runs. If they are at position 0, they are shown as if mid-round. Outside a round,
            // other players also get the complete flag.
            bool isChangingSeatRounding = false;
            bool isMyself = this.isMyself(info.userid);
            isChangingSeatRounding =this.isRoundProcessing();
            // 重连的人，直接显示，回合里第一个插入位置的人，直接显示
            if ( this.m_model.IsShowSeatHilightTips () && isMyself) {
                this.m_model.SetShowSeatHilightTips (false);
                if (posId != 0) {
                    this.m_model.SetShowSeatHilightTips (!isChangingSeatRounding);
                }
                else {
                    isChangingSeatRounding = true;
                }
            }
            if ( !isChangingSeatRounding && !isMyself) {
                this._showCompleteFlag(posId);
            }
            object[] obj = new object[] { posId, info, isMyself, needDelay, isChangingSeatRounding , showAni};
            this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_SIT_DOWN, obj);
        }
        // 游戏中途站起
        private void _playerStandup(int posId , bool isSelf) {
            object[] obj = new object[] { posId ,isSelf };
            m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_STAND_UP, obj);
        }

        /// <summary>
        /// Callback for profile updates of seated players. An id not in the seated map is ignored.
        /// A hit updates name, head and chips, writes the map back and refreshes that seat.
        /// </summary>
        private void _OnUpdateUserInfo (UserBaseInfo info) {
            UserInfo data = null;
            Dictionary<int, UserInfo> dicPlayers = this.m_model.GetPlayers ();
            int iUserID = Convert.ToInt32 (info.userID);
            if (dicPlayers.ContainsKey (iUserID)) {
                data = dicPlayers[iUserID];
                data.userName = info.userName;
                data.headid = info.userImgId;
                data.headurl = info.userImgUrl;
                data.amount = Convert.ToInt64 (info.userTotalChips);
                dicPlayers[iUserID] = data;
                this.m_model.SetPlayers (dicPlayers);
                this.m_dispatcher.Dispatch (SeatViewEvent.EVENT_UPDATE_USERINFO, data);
            }
        }

        // 参与游戏的玩家
        private void _OnUpdateJoinGameUserInfo (UserBaseInfo info) {
            // Same update for join-game players, applied through UpdateJoinGamePlayInfo. No seat
            // view is refreshed.
            UserInfo data = null;
            Dictionary<int, UserInfo> dicPlayers = new Dictionary<int, UserInfo>(this.m_model.GetJoinGamePlayers());
            int userid = Convert.ToInt32 (info.userID);
            if (dicPlayers.ContainsKey (userid)) {
                data = dicPlayers[userid];
                data.userName = info.userName;
                data.headid = info.userImgId;
                data.headurl = info.userImgUrl;
                data.amount = Convert.ToInt64 (info.userTotalChips);
                this.m_model.UpdateJoinGamePlayInfo(userid, data);
            }
        }

        private void _exchangeSeat (string tag, System.Object ext) {
            // Makes the local player's own seat the first seat when they sit at a position above
            // 0, so their position becomes 0. The exchange event carries the old position and
            // whether the seat highlight was pending. The highlight flag is cleared, so it shows
            // only once.
            int posId = this.m_model.GetPosIdByUserId (this.m_userBaseInfo.GetUserId ());
            int seatId = this.m_model.GetSeatIdByUserId (this.m_userBaseInfo.GetUserId ());
            if (posId > 0 && seatId >= 0) {
                this.m_model.SetFirstSeatId (seatId);
                this.tableState.SetSittingState (SittingStateType.RunningExchangSeatAction);
                bool isShowSeatHilightTips = this.m_model.IsShowSeatHilightTips ();
                if (isShowSeatHilightTips) {
                    this.m_model.SetShowSeatHilightTips (false);
                }
                object[] obj = new object[] { posId, isShowSeatHilightTips };
                this.m_dispatcher.Dispatch ("Exchange_Seat_Event", obj);
            }
        }

        // 更新托管机器人显示
        private void _updateTrusteeRobotVisible (int posId, bool bVisible) {
            object[] obj = new object[] { posId, bVisible };
            this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SET_TRUSTEE_ROBOT_VISIBLE, obj);
        }
        private void _updateTrusteeMaskVisible (bool bVisible) {
            this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SET_TRUSTEE_MASK_VISIBLE, bVisible);
        }

        // 设置手牌是否可操作
        private void _enableOperateHandPoker (bool bVisible) {
            this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_ENABLE_OPERATE_HAND_POKER, bVisible);
        }

        // 显示胡牌按钮
        private void _showDeclareBtn (bool bVisible, bool isMyselfWin = false) {
            // The declare button can become visible only for a player in the current round.
            // Spectators always get false, whatever the caller passes.
            bVisible = this.tableState.IsMyselfPlaying && bVisible;
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, new object[]{bVisible, isMyselfWin });
        }

        private void _showCollatingBtn (bool bVisible) {
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN, bVisible);
            // Showing and enabling the collating button always go together here.
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, bVisible);
        }
        private void _requestPlayPokerProgressData () {
            if (null == Singleton<ActivityCenterHttpService>.Instance) {
                return;
            }
            Singleton<ActivityCenterHttpService>.Instance.RequestPlayPokerProgressData ();
        }
        // 更新丢弃按钮
        private void _visibleDropBtn (bool bVisible) {
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_VISIBLE_DROP_BTN, bVisible);
        }
        //显示丢弃按钮
        private void _showDropBtn (long chips) {
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_DROP_BTN, chips);
        }

        private void _showChangeRoomBtn() {
            this.m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_CHANGE_ROOM_BTN);
        }

        // 隐藏丢弃按钮
        private void _hideDropBtn () {
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_HIDE_DROP_BTN);
        }
        private void _updatePlayerScore (int posId, int score, bool isSelf) {
            object[] obj = new object[] { posId, score, isSelf };
            this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_UPDATE_PLAYER_SCORE, obj);
        }
        private void _refreshDiamondNum() {
            if (this.m_diamondModel.HasDiamonWinner) {
      
                ulong blind = Convert.ToUInt64(new RoomInfo().Blind);
                ObdaVel.GameCfg.RoomCfgData curRoomLevelInfo = GameCfgMgr.GetInstance().GetRoomCfgByBlind((ulong)blind);
                int type = (int)curRoomLevelInfo.Level - 1;
                global::DiamondMainItemType itemType = (DiamondMainItemType)type;
                m_diamondModel.m_itemType = itemType;
                int addNum = this.m_diamondModel.GetAddDiamondNumByBlind(blind);
                RoomLevelData roomData = this.m_diamondModel.GetCurRoomLevelData();
                // The diamond reward is capped by what remains of the daily limit. Example: a
                // limit of 50 with 45 already taken leaves 5, so an earned 8 becomes 5 and
                // isBeyond is true.
                int maxDiamonNum = roomData.m_dailyTokenLimit - roomData.m_dailyTokenNum;
   
                bool isBeyond = addNum >=  maxDiamonNum;
                addNum = isBeyond ? maxDiamonNum : addNum;
                ulong itemNum = (ulong)this.m_diamondModel.GetDiamondNumByItemType(itemType);
                this.m_diamondModel.SetDiamondNumByItemType(itemNum + Convert.ToUInt64(addNum) , itemType);
                this.m_diamondModel.SetAlreadyGetDiamondNum(addNum);
                this.m_dispatcher.Dispatch(DiamondWinnerEvent.EVENT_ADD_TABLE_DIAMOND_NUM, new object[] { addNum , isBeyond });
                this.m_dispatcher.Dispatch(DiamondWinnerEvent.EVENT_REFRESH_TABLE_DIAMOND_NUM);
            }
        }
        // 立即更新丢弃按钮
        private void _showDiscardBtn (bool bShow) {
            this.m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_CLICK_DISCARD_BTN, bShow);
        }
        private void _showGroupBtn (bool bShow) {
            this.m_dispatcher.Dispatch (ButtonCtrlEvent.EVENT_SHOW_GROUP_BTN, bShow);
        }

        // 检查牌池牌能否与手牌搭配，可以搭配时提示手牌高亮
        private bool _checkHandPokerGroupWhileActiveSelf() {
            // Collects the hand indices that can form a group with the pool card and highlights
            // them. Returns whether the pool card fits at all.
            List<int> waitToLightPokerIndex = new List<int>();     // 需要光效提示的手牌索引
            bool bIsPoolPokerInclude = _checkShowSpecialLightEffect(ref waitToLightPokerIndex);
            // A wildcard pool card returns true with no indices, so nothing is highlighted in that
            // case.
            if (bIsPoolPokerInclude && waitToLightPokerIndex.Count > 0) {
                m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SHOW_HAND_CARD_GROUP_LIGHT, waitToLightPokerIndex);
            }
            return bIsPoolPokerInclude;
        }
        /// <summary>
        /// 将牌池可以搭配的手牌下标
        /// </summary>
        private bool _checkShowSpecialLightEffect(ref List<int> arrWaitToLightPokerIndex) {
            ObdaVel.Poker_Card.Rummy.Poker poolPoker = this._cardModel.PeekPoolPoker();
            if (null == poolPoker) {
                return false;
            }
            ObdaVel.Poker_Card.Rummy.Poker joker = this._cardModel.GetWildcardPoker();
            // The wildcard point is 0 when the wildcard is missing or invalid. Every check below
            // uses the same rule.
            int wildCardPoint = (null != joker && joker.isValid() == true) ? joker.m_point : 0;
            // 牌池牌是万能牌，直接可以搭配
            if (GG_Combination.is_joker(poolPoker, wildCardPoint)) {
                return true;
            }
            // 查找手牌中可以与牌池牌搭配的牌
            GG_Combination genarator = new GG_Combination();
            ObdaVel.Poker_Card.Rummy.PokerModelCombination pokerComb = this._cardModel.GetHandcardComb();
            // The ref list is replaced by the search result, which may be null.
            arrWaitToLightPokerIndex = genarator.search_all_can_make_group_pokers(pokerComb, poolPoker, wildCardPoint);
            if( null == arrWaitToLightPokerIndex || arrWaitToLightPokerIndex.Count == 0 ) {
                return false;
            }
            return true;
        }

        // 检查牌池牌抽取前是否可以自动胡牌
        private bool _checkCanDeclareBeforeDrawPoker() {
            // Tests whether taking the pool's top card would already allow a declaration. That
            // card is added to the hand, the checker runs on the list from CopyPokerListValue, and
            // the declare button is shown from the result. An empty pool returns false without
            // touching the button.
            List<ObdaVel.Poker_Card.Rummy.Poker> arrHandPokers = this._cardModel.GetHandcards();
            ObdaVel.Poker_Card.Rummy.Poker tempDrawPoker = this._cardModel.PeekPoolPoker();
            if (null == tempDrawPoker) {
                return false;
            }
            arrHandPokers.Add(tempDrawPoker);
            List<ObdaVel.Poker_Card.Rummy.Poker> checkHandPokers = PokerCalculate.CopyPokerListValue(arrHandPokers);
            ObdaVel.Poker_Card.Rummy.Poker jokerPoker = this._cardModel.GetWildcardPoker();
            int wildCardPoint = (null != jokerPoker && jokerPoker.isValid() == true) ? jokerPoker.m_point : 0;

            ObdaVel.Poker_Card.Rummy.Poker retPoker; List<CardGroup> retCardGroup; int nScore; int limit;
            GG_Combination tester = new GG_Combination();
            // Only the boolean is used. The groups, leftover card, score and limit outputs are
            // discarded.
            bool result = tester.CheckCanDeclare(checkHandPokers, wildCardPoint, out retCardGroup, out retPoker, out nScore, out limit);
            this._showDeclareBtn(result, result);
            return result;
        }

        // 检查是否可以胡牌
        private bool _checkCanDeclare() {
            // Same test on the current hand without an added card. It is used once the local
            // player has drawn and must post.
            List<ObdaVel.Poker_Card.Rummy.Poker> arrHandPokers = this._cardModel.GetHandcards();
            List<ObdaVel.Poker_Card.Rummy.Poker> checkHandPokers = PokerCalculate.CopyPokerListValue(arrHandPokers);
            ObdaVel.Poker_Card.Rummy.Poker joker = this._cardModel.GetWildcardPoker();
            int wildCardPoint = (null != joker && joker.isValid() == true) ? joker.m_point : 0;

            ObdaVel.Poker_Card.Rummy.Poker retPoker; List<CardGroup> retCardGroup; int nScore; int limit;
            GG_Combination tester = new GG_Combination();
            bool result = tester.CheckCanDeclare(checkHandPokers, wildCardPoint, out retCardGroup, out retPoker, out nScore, out limit);
            return result;
        }
        // 本地更新手牌模型的ModelComb, 注意此处13下标属实。
        private void _updateHandcardModelByDrawPoker(ObdaVel.Poker_Card.Rummy.Poker drawnPoker) {
            // Inserts the drawn card at index 13, the fourteenth slot. It then regroups the group
            // at that index, then the whole combination, both with the current wildcard point.
            ObdaVel.Poker_Card.Rummy.PokerModelCombination combModel = this._cardModel.GetHandcardComb();
            combModel.InsertCardByIndex(13, drawnPoker);
            ObdaVel.Poker_Card.Rummy.Poker jokerPoker = this._cardModel.GetWildcardPoker();
            int wildCardPoint = (null != jokerPoker && jokerPoker.isValid() == true) ? jokerPoker.m_point : 0;
            ObdaVel.Poker_Card.Rummy.PokerGroupHelper.UpdateInvalidGroup(combModel, 13, wildCardPoint);
            ObdaVel.Poker_Card.Rummy.PokerGroupHelper.UpdateGroup(combModel, wildCardPoint);
        }
        // 本地更新手牌模型的ModelComb
        private void _updateHandcardModelByPostPoker(ObdaVel.Poker_Card.Rummy.Poker postPoker) {
            // Removes the card posted on a trusteed player's behalf from the hand combination.
            List<ObdaVel.Poker_Card.Rummy.Poker> handcards = this._cardModel.GetHandcards();
            // 托管自动出牌时手牌数量应为14，不足时取托管出牌前的手牌
            if( handcards.Count < 14) {
                handcards = this._cardModel.GetHandCardPokersTrusteePostPoker();
                if( null == handcards ) {
                    return;
                }
                this._cardModel.SetHandcardPokers(handcards);
                ObdaVel.Poker_Card.Rummy.Poker poolPoker = this._cardModel.GetPoolSecondPoker();
                int poolPokerNum = this._cardModel.GetPoolPokerNum();
                object[] obj  = { poolPoker , poolPokerNum -1};
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, obj);
                ObdaVel.Poker_Card.Rummy.PokerModelCombination handComb = this._cardModel.GetHandcardComb();
                this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, handComb);
            }
            ObdaVel.Poker_Card.Rummy.Poker jokerPoker = this._cardModel.GetWildcardPoker();
            if (postPoker == null || handcards == null) {
                return;
            }
            List<int> index = new List<int>();
            // Only the first equal card is removed, so a duplicate card in the hand stays.
            for (int i = 0; i < handcards.Count; i++) {
                if (handcards[i].isEqual(postPoker)) {
                    index.Add(i);
                    break;
                }
            }
            if (index.Count <= 0) {
                return;
            }
            ObdaVel.Poker_Card.Rummy.PokerModelCombination model = null;
            for (int i = 0; i < index.Count; i++) {
                int idx = index[i];
                if (idx < 0 || idx >= handcards.Count) {
                    continue;
                }
                model = this._cardModel.GetHandcardComb();
                model.RemoveCardByIndex(idx);
                ObdaVel.Poker_Card.Rummy.PokerGroupHelper.UpdateGroup(model, jokerPoker.m_point);
            }
        }
        /// <summary>
        /// Sends the current hand combination to the hand view after the model has changed.
        /// </summary>
        private void _updatePokerModelComb (string tag, System.Object ext) {
            ObdaVel.Poker_Card.Rummy.PokerModelCombination handModel = this._cardModel.GetHandcardComb ();
            this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_UPDATE_HANDCARD_MODEL_COMB, handModel);
        }
        private bool isRoundProcessing () {
            // In progress means dealing, drawing, posting, shuffling or declaring. IDLE, UNREADY,
            // READY and BALANCING do not count.
            return this.tableState.RoundState == RoundStateType.DEALING_CARDS || this.tableState.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD || this.tableState.RoundState == RoundStateType.PLAYER_IS_DRAWING_CARD || this.tableState.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD || this.tableState.RoundState == RoundStateType.PLAYER_IS_POSTING_CARD || this.tableState.RoundState == RoundStateType.SHUFFLING_CARDS || RoundStateType.DECLARING == this.tableState.RoundState;
        }
        // 生成Command
        private void _enqueueCtrlCmd (CmdHandlerV cmdHandler, string tag = "", object ext = null) {
            // Wraps the handler, its tag and its argument into a command appended to the table
            // state's queue. The handler runs later, so closures read the model when they run, not
            // when the message arrived.
            CtrlCommand cmd = CtrlCommand.Create (CommandHandlerV.Create (cmdHandler), tag, ext);
            this.tableState.AppendCmd (cmd);
        }

        private void updateListeners (bool value) {
            // 网络管理器层面的事件
            this.tableState.FSMDispatcher.UpdateListener (value, GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_OPEN, this.onRcvSessioOpen);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_REOPEN, this.onRcvSessioReopen);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_CONNECT_FAILED, this.onRcvConnectFailed);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_SystemCmd.GG_EnumSystemCmd.GG_CMD_SESSION_CLOSE, this.onRcvSessionClosed);
            // gamesvr & gatesvr switcher message
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR, this.onApplyUserTokenResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM, this.onApplyEnterAreaResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM, this.onApplyFlushRoomResp);

            // gamesvr service notify
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_FLUSH_ROOM, this.onRcvFlushRoom);
            // 玩家进入自动模式
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_ON, this.onRcvPlayerTrusteeOn);
            // 玩家取消自动模式
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_OFF, this.onRcvPlayerTrusteeOff);
            // Action 就绪通知
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_NOTIFY_WAIT_GAME, this.onRcvStartGame);
            // 洗牌
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_SHUFFLE_CARD, this.onRcvShuffleCard);
            // 发牌
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD, this.onApplyPostCardResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_DEAL_CARDS, this.onRcvDealCards);
            // 行牌活跃通知
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_ACTIVE_PLAYER, this.onRcvActivePlayer);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_DIG_CARD, this.onRcvPlayerDrawCard);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_POST_CARD, this.onRcvPlayerPostCard);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_DROP, this.onRcvPlayerDrop);
            // 宣布胡牌
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_DECLARE, this.onRcvPlayerWinDeclare);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_LOSE_DECLARE, this.onRcvPlayerLoseDeclare);
            // 赢家胡牌牌组更新缓存
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_DECLARE, this._onRcvApplyDeclareResp);
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE, this._onRcvApplyLostDeclareResp);
            // 结算信息
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_GAME_OVER, this.onRcvGameOver);
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_CLOSE_ACCOUNT_BOX, this.onRcvPlayerCloseAccountBox);

            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_ROOM_STATUS, this.onApplyRoomStatus);
            // 游戏玩家动作
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_SEAT, this.onApplyPlayerSeatResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_STANDUP, this.onApplyStandupResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_STANDUP, this.onRcvPlayerStandup);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_SITDOWN, this.onRcvPlayerSitdown);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_QUIT_ROOM, this.onRcvPlayerQuitRoom);
            // 聊天与表情
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_TRANSMIT_MESSAGE, this.onRcvTransmitMessage);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_CHAT, this.onRcvPlayerChat);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_FACESHOW, this.onPlayerFaceShow);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_USE_PROPS, this.onPlayerUseProp);
            // hall service
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM, this._onApplyQuitRoomResp);
            this.tableState.FSMDispatcher.UpdateListener (value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF, this._onApplyTrusteeOffResp);
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD, this._onApplyDrawCardResp);
            // notify 
            this.m_crossDispatcher.UpdateListener (value, GG_HallCmd.GG_EnumHallCmd.GG_CMD_PLAYER_CHIPS_CHANGE, this.onRcvPlayerChipsChanged);
            this.tableState.FSMDispatcher.UpdateListener(value, GG_GameCmd.GG_EnumGameCmd.GG_CMD_PLAYER_PRESENT_GIFT, onRcvPlayerPresentGift);
        }

        private void onRcvSessioOpen (IEvent evt) {
            // A return of 0 means the token login was not sent, and it is handled as a token
            // failure with code -1. Only after a successful send are the table state reset and
            // paused and the tips controller set up again.
            uint errCode = this.m_facade.send_GG_CMD_USER_TOKEN_LOGIN_GAMESVR ();
            if (errCode == 0) {
                TFDebugLog.Error ("ServiceMsgHandler: onOpen sendToken failed ");
                this._handleUserTokenFailed (-1);
                return;
            }
            this.tableState.Reset ();
            this.tableState.Pause ();
            this.m_tipsContorller.Init();
        }

        private void onRcvSessioReopen (IEvent evt) {
            // A reopened session sends the token login again but keeps the table state. On a
            // successful send, the timeout event is dispatched.
            uint errCode = this.m_facade.send_GG_CMD_USER_TOKEN_LOGIN_GAMESVR ();
            if (errCode == 0) {
                TFDebugLog.Error ("ServiceMsgHandler: onReOpen sendToken failed ");
                this._handleUserTokenFailed (-1);
                return;
            }
            this.m_dispatcher.Dispatch(MainEvent.EVENT_TABLE_NETWORK_TIMEOUT);
        }

        private void onRcvConnectFailed (IEvent evt) {
            this.tableState.Reset ();
            this.tableState.Pause ();
            // 101 is kept when the message or its header is missing. Otherwise the header's
            // responseResult replaces it.
            int platformResult = 101; // 平台内部错误
            int sdkResult = 0;
            ObdaVel.Network.GameMessage message = (evt != null ? (evt.data as ObdaVel.Network.GameMessage) : null);
            if (message != null && message.Header != null) {
                platformResult = message.Header.responseResult;
                GG_SystemMsg.GG_ConnectFailedRequest request = message.Msg as GG_SystemMsg.GG_ConnectFailedRequest;
                if (null != request) {
                    sdkResult = request.errCode;
                }
            }
            // The retry logic runs before the failure event goes out, so listeners see the retry
            // state already updated.
            this._handleConnectFailed (platformResult);
            this.m_dispatcher.Dispatch (MainEvent.EVENT_TABLE_NETWORK_CONNECT_FAILED, platformResult);
            // An SDK code of -1 also raises the network-timeout event.
            if (sdkResult == -1 /* GG_ConnectFailed*/) {
                this.m_dispatcher.Dispatch(MainEvent.EVENT_TABLE_NETWORK_TIMEOUT);
            }
        }

        private void onRcvSessionClosed (IEvent evt) {
            int platformResult = 101; // 平台内部错误
            int sdkResult = 0;
            ObdaVel.Network.GameMessage message = (evt != null ? (evt.data as ObdaVel.Network.GameMessage) : null);
            if (message != null && message.Header != null) {
                platformResult = message.Header.responseResult;
                GG_SystemMsg.GG_SessionCloseRequest request = message.Msg as GG_SystemMsg.GG_SessionCloseRequest;
                if (null != request) {
                    sdkResult = request.errCode;
                }
            }
            // A closed session is only reported here and starts no retry. An SDK code of -2 also
            // raises the timeout event.
            TFDebugLog.DebugLog(string.Format("ServiceNotify: onRcvSessionClosed: code {0} ", platformResult));
            this.m_dispatcher.Dispatch (MainEvent.EVENT_TABLE_NETWORK_CLOSED, platformResult);
            if (sdkResult == -2 /* GG_SessionClose*/) {
                this.m_dispatcher.Dispatch(MainEvent.EVENT_TABLE_NETWORK_TIMEOUT);
            }
        }

        private void onRcvPlayerTrusteeOn (IEvent evt) {
            // Trustee changes are queued like play actions, so the robot mark changes in order
            // with the card animations.
            GG_GameMsg.GG_PlayerTrusteeOnRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerTrusteeOnRequest;
            CmdHandlerV playerTrusteeOn = (string tag, System.Object ext) => {
                int userId = request.userId;
                if (this.isMyself (userId)) {
                    // IsTrusteed is set before the mask update below, which reads it. The mask is
                    // touched only for the local player at position 0.
                    this.tableState.IsTrusteed = true;
                }
                int posId = this.m_model.GetPosIdByUserId (userId);
                this._updateTrusteeRobotVisible (posId, true);
                if (0 == posId && this.isMyself (userId)) {
                    this._updateTrusteeMaskVisible (this.tableState.IsTrusteed);
                }
            };
            this._enqueueCtrlCmd (playerTrusteeOn, "playrTrusteeOn");
        }

        private void onRcvPlayerTrusteeOff (IEvent evt) {
            GG_GameMsg.GG_PlayerTrusteeOffRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerTrusteeOffRequest;
            CmdHandlerV playerTrusteeOff = (string tag, System.Object ext) => {
                int userId = request.userId;
                if (this.isMyself (userId)) {
                    this.tableState.IsTrusteed = false;
                }
                int posId = this.m_model.GetPosIdByUserId (userId);
                this._updateTrusteeRobotVisible (posId, false);
                if (0 == posId && this.isMyself (userId)) {
                    this._updateTrusteeMaskVisible (this.tableState.IsTrusteed);
                }
            };
            this._enqueueCtrlCmd (playerTrusteeOff, "playrTrusteeOff");
        }

        // onFlushRoomResp 响应服务器请求场景的变化情况
        private void onRcvFlushRoom (IEvent evt) {
            // Entry point for a full room snapshot, used both on first entry and after a
            // reconnect.
            ObdaVel.Network.GameMessage gameMessage = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_FlushRoomRequest request = gameMessage.Msg as GG_GameMsg.GG_FlushRoomRequest;
            // 停止所有游戏声音(打赏/抽奖界面的动画声音会跑到游戏进来)
            AudioManager.Instance.StopAllSound();
            this.m_dispatcher.Dispatch(DataHttpEvent.EVENT_ENTER_TABLE_RECORD);
            // The table state is reset before any flush step is queued.
            this.tableState.Reset ();
            // On first entry the state is paused and entry is reported as successful. The
            // completion event below goes out in both cases and ends a running reconnect through
            // _flushRoomComplete.
            if (!this._gSceneStatus.IsEnterTableInitCompleted) {
                this.tableState.Pause ();
                this._gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.SUCCESS;
                this.m_dispatcher.Dispatch (TableCtrlEvent.CMD_ENTER_TABLE_INIT_INFO_COMPLETE);
            }
            // 通知刷新房间信息完成
            this.m_dispatcher.Dispatch(TableCtrlEvent.EVENT_FLUSH_ROOM_INFO_COMPLETE);
            // 所有的命令都是顺序执行的
            // 更新模型
            this._enqueueCtrlCmd(this._flushRoomUpdateModels, "flushRoomUpdateModels", request);
            // 更新视图
            this._enqueueCtrlCmd(this._flushRoomInitViews, "flushRoomInitViews", request);
            this._enqueueCtrlCmd(this._flushRoomMakePlayers, "flushRoomMakePlayers", request);
            this._enqueueCtrlCmd(this._flushRoomUpdateViews, "flushRoomUpdateViews", request);
            this._enqueueCtrlCmd(this._flushRoomActiveSelfPlayer, "flushRoomActiveSelfPlayer", request);
        }

        private void onRcvStartGame (IEvent evt) {

            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_NotifyWaitGameRequest request = network.Msg as GG_GameMsg.GG_NotifyWaitGameRequest;

            CmdHandlerV startGame = (string tag, System.Object ext) => {
              // Every seat's scoring flag is cleared and its complete flag shown before the start
              // countdown begins.
              this.tableState.SetRoundState (RoundStateType.READY);
              this.m_dispatcher.Dispatch(PlayerInfoCtrlEvent.EVENT_STOP_SCORE_COUNT_DOWN);
              Dictionary<int, UserInfo>.Enumerator enumerator = this.m_model.GetPlayers ().GetEnumerator ();
              while (enumerator.MoveNext ()) {
                  KeyValuePair<int, UserInfo> current = enumerator.Current;
                  int posId = this.m_model.GetPosIdByUserId (current.Key);
                  UpdateScoringStatus (posId, 0);
                  this._showCompleteFlag (posId);
              }
              this._updateWaitGameStart (request.flag, request.seconds);
            };

            CmdHandlerV stopReadyCountdown = (string tag, System.Object ext) => {
                this.tableState.SetRoundState(RoundStateType.UNREADY);
                this._updateWaitGameStart(0, request.seconds);
            };

            // A positive flag starts the ready countdown through the queue. Otherwise the
            // countdown is cancelled and the round goes back to UNREADY: at once when the round is
            // READY, or through the queue behind pending commands in any other state.
            if (request.flag > 0) { // 开始准备超时计时
                this._enqueueCtrlCmd(startGame, "startGame");
            } else {// 重置准备超时计时器
                if (this.tableState.RoundState == RoundStateType.READY) {// 在ready，直接关闭则等待下一局游戏
                    stopReadyCountdown("stopReadyCountdown", null);
                } else {
                    this._enqueueCtrlCmd(stopReadyCountdown, "stopReadyCountdown");
                }
            }
        }

        private void onRcvShuffleCard (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ShuffleCardRequest request = network.Msg as GG_GameMsg.GG_ShuffleCardRequest;
            CmdHandlerV shuffleCard = (string tag, System.Object ext) => {
                // poolCardCount tells PopPoolPoker how many cards leave the pool to go back into
                // the deck, and the new deck count comes from the message.
                this.tableState.SetRoundState (RoundStateType.SHUFFLING_CARDS);
                this.tableState.PlayerState = PlayerStateType.COMPLETED;
                this._cardModel.DeckCardsNum = request.bottomCardCount;
                // 从弃牌池中移除洗回牌堆的牌
                this._cardModel.PopPoolPoker(request.poolCardCount);
                int[] cards = new int[] { request.poolCardCount, request.bottomCardCount };
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_SHUFFLE_CARDS, cards);
            };
            this._enqueueCtrlCmd(shuffleCard, "shuffleCard");
        }
        private void onRcvDealCards (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_DealCardsReqeust request = network.Msg as GG_GameMsg.GG_DealCardsReqeust;
            // These hide calls and the reads below run when the message arrives, before any queued
            // step.
            this._showDeclareBtn (false);
            this._visibleDropBtn(false);
            int selfSeatId = this.m_model.GetSeatIdByUserId(this.m_userBaseInfo.GetUserId());
            // An empty dealt hand means the local player is not in this round.
            bool isSelfPlaying = request.handCard.Count > 0;
            // 非动画逻辑
            CtrlCallback0 _updateHandcardsAndClear = () => {
                ///清理桌上残留的已经结算过后的牌
                this._cardModel.ClearTableCardModel();
                this.tableState.SetRoundState (RoundStateType.DEALING_CARDS);
                this.tableState.IsTrusteed = false;
                // Every position gets the dealt count, whether or not it is occupied.
                for (int i = 0; i < TableDefines.TABLE_MAX_PLAYER_NUM; i++) {
                    this._cardModel.SetPlayerPokerNum (i, request.dealCardCount);
                }

                // 设置万能牌
                ObdaVel.Poker_Card.Rummy.Poker tmpWildPoker = PokerCalculate.ConverGGPokerToPoker (request.jokerCard);
                this._cardModel.SetWildcardPoker (tmpWildPoker);
                ObdaVel.Poker_Card.Rummy.Poker wildcardPoker = PokerCalculate.ConverGGPokerToPoker (request.firstPoolCard);
                // firstPoolCard is pushed as the opening pool card after ClearTableCardModel has
                // emptied the pool.
                this._cardModel.PushPoolPoker (wildcardPoker);
                // 设置牌堆数量
                this._cardModel.DeckCardsNum = request.bottomCardCount;

                // 更新手牌
                if (isSelfPlaying) {
                    List<ObdaVel.Poker_Card.Rummy.Poker> handcards = PokerCalculate.ConverGGPokersToPokers (request.handCard);
                    this._cardModel.SetHandcardPokers (handcards);
                 
                }

                // 更新自己是否在本局游戏中
                this.tableState.IsMyselfPlaying = isSelfPlaying;

                // 更新玩家是否结算
                for (int i = 0; i < TableDefines.TABLE_MAX_PLAYER_NUM; i++) {
                    // Clears the scoring state of every position for the new round.
                    this.UpdateScoringStatus (i, 0);
                }
            };
            // The dealer mark moves from the last dealer's position to the new one, and the new
            // dealer is then stored for the next deal.
            CmdHandlerV _startDealCards = (string tag, System.Object ext) => {
              int curDealerStatePosId = this.m_model.GetPosIdBySeatId(request.dealerSeat);
              int lastDealerPosId = this.m_model.GetLastDealerPosId();
              object[] obj = { lastDealerPosId , curDealerStatePosId};
              this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_CONFIRM_DEALER, obj);
              this.m_model.SetLastDealerPosId(curDealerStatePosId);
              // 更新玩家发牌顺序
              List<int> curDealCardsOrder = new List<int>();
              List<int> curDealCardsPos = new List<int>();
              foreach (int dealCardsSeat in request.dealCardsOrder) {
                  int curDealCardsStatePosId = this.m_model.GetPosIdBySeatId(dealCardsSeat);
                  curDealCardsOrder.Add(curDealCardsStatePosId);
                  // curDealCardsOrder lists every dealt position in server order. curDealCardsPos
                  // leaves out the local player's seat, which was read when the message arrived.
                  if (dealCardsSeat != selfSeatId) {
                      curDealCardsPos.Add(curDealCardsStatePosId);
                  }
              } 

              List<ObdaVel.Poker_Card.Rummy.Poker> handPokers = this._cardModel.GetHandcards();
              this._cardModel.MarkWildcardFlag(handPokers);
              int dealCardCount = request.dealCardCount;
              object[] dealInfo = { handPokers, curDealCardsOrder, curDealCardsPos, dealCardCount, this._cardModel.DeckCardsNum };
              this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_DEAL_CARDS, dealInfo);
            };

            // The model step runs before the deal animation inside one queued command, so the
            // animation reads the new hand and deck count.
            CmdHandlerV handCardsAndDeal = (string tag, System.Object ext) => {
                _updateHandcardsAndClear();
                _startDealCards(string.Empty, null);
            };
            // After the deal, queued steps show the collating button, flip the first pool card,
            // reveal the wildcard, play the star animation, sort the hand and store the join-game
            // players, in that order.
            this._enqueueCtrlCmd(handCardsAndDeal, "handCardsAndDeal");
            CmdHandlerV _showCollatingBtn = (string tag, System.Object ext) => {
                this.m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_COLLATING_BTN,true);
            };
            this._enqueueCtrlCmd(_showCollatingBtn, "_showCollatingBtn");

            CmdHandlerV _openFirstPoker = (string tag, System.Object ext) => {
                ObdaVel.Poker_Card.Rummy.Poker poolPoker = this._cardModel.PeekPoolPoker();
                this._cardModel.MarkWildcardFlag(poolPoker);
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_PLAY_OPEN_FIRST_POOL_POKER_ANI, poolPoker);
            };
            this._enqueueCtrlCmd(_openFirstPoker, "_openFirstPoker");
            CmdHandlerV _openWildcardPoker = (string tag, System.Object ext) => {
                ObdaVel.Poker_Card.Rummy.Poker joker = this._cardModel.GetWildcardPoker();
                this._cardModel.MarkWildcardFlag(joker);
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_PLAY_CREATE_JOKER_POKER_ANI, joker);
            };
            this._enqueueCtrlCmd(_openWildcardPoker, "_openWildcardPoker");
            CmdHandlerV _markWildcardPoker = (string tag, System.Object ext) => {
              this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI);
            };
            this._enqueueCtrlCmd(_markWildcardPoker, "_markWildcardPoker");

            CmdHandlerV _sortHandcards = (string tag, System.Object ext) => {
                this.m_dispatcher.Dispatch (ButtonCtrlEvent.CMD_SORT_HANDCARDS);
            };
            this._enqueueCtrlCmd(_sortHandcards, "_sortHandcards");

            CmdHandlerV _storeJoinGamePlayerInfo = (string tag, System.Object ext) => {
                if (this.tableState.IsMyselfPlaying) {
                    // Drop cost before drawing = DropRatioBeforeDrawn x blind. For example, a
                    // ratio of 10 at a blind of 100 gives 1000.
                    long curDrop = this.m_model.DropRatioBeforeDrawn * this.m_model.GetRoomInfo().Blind;
                    this._cardModel.CurDropNum = curDrop;
                    this._showDropBtn(curDrop);
                }
                Dictionary<int, UserInfo> playerls = this.m_model.GetPlayers();
                Dictionary<int, UserInfo>.Enumerator enumerator = playerls.GetEnumerator();
                // 记录本局参与游戏的玩家位置
                while (enumerator.MoveNext()) {
                    KeyValuePair<int, UserInfo> current = enumerator.Current;
                    int key = current.Key;
                    // Each seated player's current position is written into joinGamePosId. The
                    // seated map is then stored as this round's join-game players, which the final
                    // report reads.
                    playerls[key].joinGamePosId = this.m_model.GetPosIdByUserId(key);
                }
                this.m_model.SetJoinGamePlayers(playerls);
            };
            this._enqueueCtrlCmd(_storeJoinGamePlayerInfo, "_storeJoinGamePlayerInfo");
        }
        // 行牌活跃，表情、聊天、丢弃、胡牌、整理按钮
        private void onRcvActivePlayer (IEvent evt) {
            GG_GameMsg.GG_ActivePlayerRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_ActivePlayerRequest;

            CmdHandlerV activeUser = (string tag, System.Object ext) => {
                // The turn belongs to request.userId. The local player waits for a draw. For
                // everyone else the player state is COMPLETED, and the dealer tip and group
                // highlight are cleared.
                this.tableState.SetRoundState (RoundStateType.WAITING_PLAYER_DRAW_CARD);
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                this._showDeclareBtn (false);
                bool isThisMyselfInSeatPos = this.isMyself (request.userId) && 0 == posId;
                bool isPoolCardCanDig = request.isPoolCardCanDig;
                bool isCheckHintPoker = false;
                if (this.isMyself (request.userId)) {
                    this.tableState.PlayerState = PlayerStateType.WAIT_FOR_DRAW_CARD;
                    // Same hint rule as in _flushRoomUpdateViews. Here it runs for the local
                    // player whatever their position, while drawing is enabled only at position 0.
                    if (isPoolCardCanDig) {
                        bool checkCanDeclare = this._checkCanDeclareBeforeDrawPoker();
                        if (!tableState.IsTrusteed) {
                            if (checkCanDeclare) {
                                isCheckHintPoker  =true;
                            }
                            else {
                                isCheckHintPoker = this._checkHandPokerGroupWhileActiveSelf();
                            }
                        }

                    }
                } else {
                    this.tableState.PlayerState = PlayerStateType.COMPLETED;
                    _updateMyselfInfoTips(false ,PlayerInfoTipsType.DealerPostCardTips);
                    m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_CLEAR_HAND_CARD_GROUP_LIGHT);
                }
                // 牌堆可抓牌
                this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] {
                    isThisMyselfInSeatPos,
                    isPoolCardCanDig,isCheckHintPoker
                });
                // The draw countdown uses the configured WaitDrawCardTime, cast to int, because
                // this message carries no remaining time.
                this.activePlayer (posId, 0, (int)this.m_model.GetTimeConfig().WaitDrawCardTime);
            };
            this._enqueueCtrlCmd(activeUser, "activeUser");
            CmdHandlerV activeSelfPlayer = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                if (this.isMyself (request.userId) && 0 == posId) {
                    this.activeMyself ();
                }
            };
            this._enqueueCtrlCmd (activeSelfPlayer, "activeSelfPlayer");
        }

        // 玩家摸牌
        private void onRcvPlayerDrawCard (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerDigCardRequest request = network.Msg as GG_GameMsg.GG_PlayerDigCardRequest;
            CmdHandlerV _drawCard = (string tag, System.Object ext) => {
                // First step of a draw: the round moves to drawing, drawing is disabled, and the
                // player's card count goes up by one.
                this.tableState.SetRoundState (RoundStateType.PLAYER_IS_DRAWING_CARD);
                _updateMyselfInfoTips(false, PlayerInfoTipsType.DealerPostCardTips);
                this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_SET_DRAW_POKER_ENABLE, new object[] {false });
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                ObdaVel.Poker_Card.Rummy.Poker drawnPoker = PokerCalculate.ConverGGPokerToPoker (request.card);
                bool isMyself = this.isMyself (request.userId);
                // 增加玩家的手牌计数
                this._cardModel.PlayerPokerNumIncrement (posId);
                // A digType above 0 means the card came from the pool. The local pool top is
                // popped as the drawn card, and the next card becomes the visible top. Otherwise
                // the card in the message is used and the deck count drops by one.
                if (request.digType > 0) {// 弃牌池
                    drawnPoker = this._cardModel.PopPoolPoker();
                    ObdaVel.Poker_Card.Rummy.Poker tmpDrawPoker = this._cardModel.PeekPoolPoker();
                    int poolPokerNum = this._cardModel.GetPoolPokerNum();
                    this._cardModel.MarkWildcardFlag (tmpDrawPoker);
                    this._cardModel.MarkWildcardFlag (drawnPoker);
                    
                    // 自行抽牌后，立即前端判断是否可以加入分组器
                    if (posId == 0 && isMyself) {
                        // Only the local player at position 0 has the drawn card put into their
                        // hand combination.
                        this._updateHandcardModelByDrawPoker (drawnPoker);
                    }
                    object[] obj = new object[] { posId, tmpDrawPoker, drawnPoker, poolPokerNum, isMyself };
                    this.m_dispatcher.Dispatch (SeatCtrlEvent.EVTNT_GET_POKER_FROM_POKERPOOL, obj);
                   
                } else { //抽取牌堆
                    int curDeckCardsNum = --this._cardModel.DeckCardsNum;
                    this._cardModel.MarkWildcardFlag (drawnPoker);
                    if (posId == 0 && isMyself) {
                        this._updateHandcardModelByDrawPoker (drawnPoker);
                    }
                    object[] obj = new object[] { posId, drawnPoker, curDeckCardsNum, isMyself };
                    this.m_dispatcher.Dispatch (SeatCtrlEvent.EVTNT_GET_POKER_FROM_DECK, obj);
                }
                // 自己摸牌后可以出牌
                this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, isMyself && 0 == posId);
                if (isMyself) {
                    // Drop cost after drawing = DropRatioAfterDrawn x blind.
                    long curDrop = this.m_model.DropRatioAfterDrawn * this.m_model.GetRoomInfo().Blind;
                    this._cardModel.CurDropNum = curDrop;
                    this._showDropBtn(curDrop);
                    this._showDeclareBtn(false); 
                }
            };
            this._enqueueCtrlCmd (_drawCard, "_drawCard");

            // Queued separately, so the hand view receives the combination after the draw step has
            // updated it.
            CmdHandlerV _updatePokerModelComb = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isMyself = this.isMyself (request.userId);
                if (posId == 0 && isMyself) {
                    this._updatePokerModelComb (tag, ext);
                }
            };
            this._enqueueCtrlCmd (_updatePokerModelComb, "_updatePokerModelComb");
            CmdHandlerV _waitForPostCard = (string tag, System.Object ext) => {
                // The post countdown uses WaitPostCardTime. After an automatic draw the declare
                // button is not shown here, and _judgeAutoDeclare clicks declare instead.
                this.tableState.SetRoundState (RoundStateType.WAITING_PLAYER_POST_CARD);
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                float leftSeconds = this.m_model.GetTimeConfig().WaitPostCardTime;
                bool isMyself = this.isMyself (request.userId);
                this._activeForPlayerPostCard (posId, leftSeconds, isMyself);
                if( isMyself ) {
                    bool enableDeclare = this._checkCanDeclare();
                    // 自动摸牌时不在这里显示胡牌按钮
                    if (!this.tableState.IsAutoDrawPoker) {
                        _showDeclareBtn(enableDeclare, enableDeclare);
                    }
                    
                }
            };
            this._enqueueCtrlCmd (_waitForPostCard, "_waitForPostCard");

            CmdHandlerV _judgeAutoDeclare = (string tag, System.Object ext) => {
                bool isMyself = this.isMyself(request.userId);
                int posId = this.m_model.GetPosIdByUserId(request.userId);
                // For the local player at position 0 after an automatic draw, declare is clicked
                // and the flag cleared, so the click happens once per draw.
                if (posId == 0 && isMyself && tableState.IsAutoDrawPoker ) {
                    m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_AUTO_CLICK_DECLARE_BTN);
                    this.tableState.IsAutoDrawPoker = false;
                }
            };
            this._enqueueCtrlCmd(_judgeAutoDeclare, "_judgeAutoDeclare");
        }

        // 玩家出牌
        private void onRcvPlayerPostCard (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerPostCardRequest request = network.Msg as GG_GameMsg.GG_PlayerPostCardRequest;

            CmdHandlerV _postCard = (string tag, System.Object ext) => {
                // Posting: the pool gains the card, the player's count drops by one, and posting
                // and declaring are disabled.
                this.tableState.SetRoundState (RoundStateType.PLAYER_IS_POSTING_CARD);
                this.tableState.PlayerState = PlayerStateType.POSTING_CARD;

                // 禁止继续出牌
                this.m_dispatcher.Dispatch (HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);
                this._showDeclareBtn (false,false);
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                ObdaVel.Poker_Card.Rummy.Poker postPoker = PokerCalculate.ConverGGPokerToPoker (request.card);
                bool isMyself = this.isMyself (request.userId);
                this._cardModel.MarkWildcardFlag (postPoker);
                this._cardModel.PushPoolPoker (postPoker);
                this._cardModel.PlayerPokerNumDecrement (posId);
                // 如果托管了，这里就是自动出牌，直接自动更新一下手牌的模型
                if (posId == 0 && isMyself && this.tableState.IsTrusteed) {
                    this._updateHandcardModelByPostPoker (postPoker);
                }
                int poolPokerNum = this._cardModel.GetPoolPokerNum();
                this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
                // The post event goes to every seat except the local player posting by hand.
                if( posId != 0 || !isMyself || this.tableState.IsTrusteed) {
                    object[] obj = new object[] { posId, postPoker, poolPokerNum, isMyself };
                    this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_POST_POKER, obj);
                }
                
            };
            this._enqueueCtrlCmd (_postCard, "_postCard");

            CmdHandlerV _updatePokerGroupComb = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isMyself = this.isMyself (request.userId);
                if (posId == 0 && isMyself) {
                    this._updatePokerModelComb (tag, ext);
                }
            };
            this._enqueueCtrlCmd (_updatePokerGroupComb, "_updatePokerGroupComb");
        }

        // 玩家丢弃
        private void onRcvPlayerDrop (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerDropRequest request = network.Msg as GG_GameMsg.GG_PlayerDropRequest;
            // A drop returns its card to the pool only when the message carries a valid card.
            CmdHandlerV _returnPokerToPool = (string tag, System.Object ext) => {
                ObdaVel.Poker_Card.Rummy.Poker dropPoker = PokerCalculate.ConverGGPokerToPoker (request.dropCard);
                if (dropPoker != null && dropPoker.isValid ()) {
                    this._cardModel.MarkWildcardFlag (dropPoker);
                    this._cardModel.PushPoolPoker (dropPoker);
                    int posId = this.m_model.GetPosIdByUserId (request.userId);
                    int poolPokerNum = this._cardModel.GetPoolPokerNum();
                    bool isMyself = this.isMyself (request.userId);
                    object[] obj = new object[] { posId, dropPoker, poolPokerNum, isMyself };
                    this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_THROW_POKER_ANI, obj);
                }
            };
            this._enqueueCtrlCmd (_returnPokerToPool, "_returnPokerToPool");

            CmdHandlerV _clearModelComb = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isSelf = this.isMyself (request.userId);
                // The local player's hand groups are cleared and the drop and declare buttons
                // hidden.
                if (posId == 0 && isSelf) {
                    // 清理手牌分组的显示
                    this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_CLEAR_HANDCARD_MODEL_COMB);
                    this._visibleDropBtn(false);
                    this._showDeclareBtn(false,false);
                }
            };
            this._enqueueCtrlCmd(_clearModelComb, "_clearModelComb");

            CmdHandlerV _playerDrop = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                int dropScore = request.dropScore;
                long dropChips = request.dropChips;
                bool isMyself = this.isMyself (request.userId);
                object[] obj = new object[] { posId, dropScore, dropChips, isMyself };
                this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_PLAY_DROP_ANI, obj);

            };
            this._enqueueCtrlCmd (_playerDrop, "_playerDrop");

            // The local player who dropped leaves the round and gets the change-room button.
            CmdHandlerV _updateSelfStateDrop = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isMyself = this.isMyself (request.userId);
                if (posId == 0 && isMyself) {
                    this._showChangeRoomBtn();
                    this.tableState.IsMyselfPlaying = false;
                }
            };
            this._enqueueCtrlCmd (_updateSelfStateDrop, "_updateSelfStateDrop");
        }
        // 宣布胡牌
        private void onRcvPlayerWinDeclare(IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerDeclareRequest request = network.Msg as GG_GameMsg.GG_PlayerDeclareRequest;

            // 显示更换房间按钮
            if (this.tableState.IsMyselfPlaying) {
                this._visibleDropBtn(false);
            }
            else {
                _showChangeRoomBtn();
            }
            CmdHandlerV _updatePokerModelComb = (string tag, System.Object ext) => {
                // Declaring: the declared card is pushed to the pool for every seat.
                this.tableState.SetRoundState(RoundStateType.DECLARING);
                ObdaVel.Poker_Card.Rummy.Poker declarePoker = PokerCalculate.ConverGGPokerToPoker(request.declareCard);
                this._cardModel.MarkWildcardFlag(declarePoker);
                // 将胡牌打出的牌放入牌池
                this._cardModel.PushPoolPoker(declarePoker);
                int userId = request.userId;
                int posId = this.m_model.GetPosIdByUserId(userId);
                bool isMyself = this.isMyself(userId);
                if (posId == 0 && isMyself) {
                    ObdaVel.Poker_Card.Rummy.Poker jokerPoker = this._cardModel.GetWildcardPoker();
                    // The local winner's hand is rebuilt from the server's groups. A null result
                    // logs and ends only this step; later queued steps still run.
                    ObdaVel.Poker_Card.Rummy.PokerModelCombination combModel = PokerCalculate.MakeModelGroupFromPBCardGroup(request.cardGroup, jokerPoker);
                    if (combModel == null) {
                        TFDebugLog.Error("[onRcvPlayerWinDeclare]MakeModelGroupFromPBCardGroup failed. invalid new model comb");
                        return;
                    }
                    ///胡牌打出的牌作为单张的无效组放到最后
                    ObdaVel.Poker_Card.Rummy.PokerModelGroup singleInvaildGroup = new ObdaVel.Poker_Card.Rummy.PokerModelGroup();
                    singleInvaildGroup.Cards.Add(declarePoker);
                    singleInvaildGroup.Type = ObdaVel.Poker_Card.Rummy.PokerModelType.Invalid;
                    combModel.ModelGroups.Add(singleInvaildGroup);
                    combModel.InvalidCardNum = 1;
                    List<ObdaVel.Poker_Card.Rummy.Poker> modelPokers = new List<ObdaVel.Poker_Card.Rummy.Poker>();
                    combModel.GetRefOfPokers(modelPokers);
                    this._cardModel.MarkWildcardFlag(modelPokers);
                    this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_CLEAR_HANDCARD_MODEL_COMB);
                    this.m_dispatcher.Dispatch(HandCardCtrlEvent.CMD_TRY_DO_SORT_ANIMATION, combModel);
                }
            };
            this._enqueueCtrlCmd(_updatePokerModelComb, "_updatePokerModelComb");
            CmdHandlerV _discardCard = (string tag, System.Object ext) => {
                ObdaVel.Poker_Card.Rummy.Poker declarePoker = PokerCalculate.ConverGGPokerToPoker(request.declareCard);
                this._cardModel.MarkWildcardFlag(declarePoker);
                // The event carries position, card, the pool count, then the hand size less one
                // for the local player (0 for others), then isMyself.
                int poolPokerNum = 0;
                int posId = this.m_model.GetPosIdByUserId(request.userId);
                int leftHandCardNum = this._cardModel.GetPoolPokerNum();
                bool isMyself = this.isMyself(request.userId);
                if (posId == 0 && isMyself) {
                    ObdaVel.Poker_Card.Rummy.PokerModelCombination handComb = this._cardModel.GetHandcardComb();
                    List<ObdaVel.Poker_Card.Rummy.Poker> arrHandCards = this._cardModel.GetHandcards();
                    if( null != arrHandCards && arrHandCards.Count > 0 ) {
                        poolPokerNum = arrHandCards.Count - 1;
                    }
                    
                    // 如果最后一组只有胡牌打出的那张牌，则从手牌分组中删除
                    if (handComb != null && handComb.ModelGroups.Count > 0) {
                        int lastPokerIndex = handComb.ModelGroups.Count - 1;
                        List<ObdaVel.Poker_Card.Rummy.Poker> arrInvalidPokers = handComb.ModelGroups[lastPokerIndex].Cards;
                        if (arrInvalidPokers != null && arrInvalidPokers.Count == 1 && arrInvalidPokers[0].isEqual(declarePoker)) {
                            handComb.ModelGroups.RemoveAt(lastPokerIndex);
                        }
                    }
                }
                object[] obj = new object[] { posId, declarePoker, leftHandCardNum, poolPokerNum ,isMyself};
                this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_POST_DECLARE_POKER, obj);
            };
            this._enqueueCtrlCmd(_discardCard, "_discardCard");
            CmdHandlerV _winnerDeclare = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isMyself = this.isMyself (request.userId);
                this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
                object[] obj = new object[] { posId, isMyself };
                this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, obj);
                if (isMyself) {
                    this._enableOperateHandPoker (true);
                }
            };
            this._enqueueCtrlCmd (_winnerDeclare, "_winnerDeclare");
            CmdHandlerV _waitOthersDeclare = (string tag, System.Object ext) => {
                // Every other seated player gets the declare countdown of WaitLoserDeclareTime,
                // except the local player when they are not in the round.
                float leftSeconds = this.m_model.GetTimeConfig().WaitLoserDeclareTime;
                #region 赢家显示结果，
                _updateMyselfInfoTips(true, PlayerInfoTipsType.WaitForOthersDeclare , leftSeconds);
                Dictionary<int, UserInfo>.Enumerator enumerator = this.m_model.GetPlayers().GetEnumerator();
                // 对其他玩家显示等待胡牌
                while (enumerator.MoveNext()) {
                    KeyValuePair<int, UserInfo> current = enumerator.Current;
                    int userId = current.Key;
                    if (userId != request.userId) {
                        int posId = this.m_model.GetPosIdByUserId (userId);
                        // 自己在座位上但没有参与本局游戏时跳过
                        if (posId == 0 && this.isMyself(userId) && !this.tableState.IsMyselfPlaying) {
                            continue;
                        }
                        this._showWaitDeclare(posId, leftSeconds);
              
                    }
                }

				#endregion
                bool isMyself = this.isMyself (request.userId);

                // The winner leaves the round. A local player still in the round gets the declare
                // button and the hand sorted by point.
                if (isMyself) {
                    this.tableState.IsMyselfPlaying = false;
                } else {
                    // 自己仍在游戏中，显示胡牌按钮并按点数整理手牌
                    if (this.tableState.IsMyselfPlaying) {
                        this._showDeclareBtn (true);
                        this.m_dispatcher.Dispatch (ButtonCtrlEvent.CMD_SORT_HANDCARDS, InvalidCardSortType.SortByPoint);
                    }
                }
            };
            this._enqueueCtrlCmd (_waitOthersDeclare, "_waitOthersDeclare");
        }
        // 输家胡牌
        private void onRcvPlayerLoseDeclare (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerLoseDeclareRequest request = network.Msg as GG_GameMsg.GG_PlayerLoseDeclareRequest;

            CmdHandlerV _loserDeclare = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                bool isMyself = this.isMyself (request.userId);
                // The declaring loser shows complete. If it is the local player, they leave the
                // round, can handle their hand again and get the change-room button.
                this._showCompleteFlag(posId);
                if ( isMyself ) {
                    this._showDeclareBtn (false,false);
                    this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
                    this.tableState.IsMyselfPlaying = false;
                    this._enableOperateHandPoker (true);
                    this._showChangeRoomBtn();
                }
            };
            this._enqueueCtrlCmd (_loserDeclare, "_loserDeclare");
        }
        // 收到结算消息
        private void onRcvGameOver (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_GameOverRequest request = network.Msg as GG_GameMsg.GG_GameOverRequest;

            // 请求活动进度条数据
            this._requestPlayPokerProgressData();
            // 显示换房间按钮
            this._showChangeRoomBtn();
            // These resets run when the message arrives. Buttons and the hand are locked, and the
            // scoring and stand-up lists are cleared before the queued report steps fill them
            // again.
            this._showDeclareBtn (false, false);
            this._showDiscardBtn(false);
            this._showCollatingBtn (false);
            this._enableOperateHandPoker(false);
            m_model.ClearLastScoringPlayers();
            m_model.ClearStandupPlayersFollowGameOver();
            this._updateMyselfInfoTips(false, PlayerInfoTipsType.DealerPostCardTips);
            this._refreshDiamondNum();
            // 进入结算状态
            CmdHandlerV _clearTableView = (string tag, System.Object ext) => {
                // Balancing starts and the local player leaves the round before any report step
                // runs.
                this.tableState.SetRoundState (RoundStateType.BALANCING);
                this.tableState.IsMyselfPlaying = false;
                
                this._QueryActivityRedPoint ();
                this._showChangeRoomBtn();
            };
            this._enqueueCtrlCmd (_clearTableView, string.Empty);

            CmdHandlerV _winnerHeadAnimation = (string tag, System.Object ext) => {
               int gameOverType = request.gameoverType;
               // gameoverType 1 plays the winner animation with the chips won, 2 shows the tie
               // tip, and any other value does neither.
               if( 1 == gameOverType) {
                   int posId = this.m_model.GetPosIdByUserId(request.winnerId);
                   long winChip = request.winAccount;
                   bool isMyself = this.isMyself(request.winnerId);
                   this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_STOP_WAIT_POST_POKER);
                   object[] obj = new object[] { posId, winChip, isMyself };
                   this.m_dispatcher.Dispatch(SeatCtrlEvent.EVENT_PLAY_HEAD_WINER_ANI, obj);
               }
            };
            this._enqueueCtrlCmd(_winnerHeadAnimation, "_winnerHeadAnimation");

            CmdHandlerV _tieBalancing = (string tag, System.Object ext) => {
                int gameOverType = request.gameoverType;
                if( 2 == gameOverType) {
                    this.m_dispatcher.Dispatch(PlayerInfoCtrlEvent.EVENT_TIE_BALANCING_TIPS);
                }
            };
            this._enqueueCtrlCmd (_tieBalancing, "_tieBalancing");

            CmdHandlerV _startBalancing = (string tag, System.Object ext) => {
                _showGroupBtn(false);
                // 显示具体的结算信息界面
                List<ReportData> arrPlayers = _parseFinalReportData(request);
                Dictionary<int, UserInfo> dicPlayers = this.m_model.GetPlayers ();
                if (arrPlayers == null || dicPlayers == null) {
                    return;
                }
                List<int> normalscoringPlayers = new List<int> ();
                bool isInReport = false;
                foreach (ReportData data in arrPlayers) {
                    int userid = data.m_userId;
                    // normalscoringPlayers collects every user in the report. It becomes the last
                    // scoring list, which _updateAllScoringStatus later trims.
                    if (normalscoringPlayers != null) { normalscoringPlayers.Add (userid); }
                    if (this.isMyself (userid)) {
                        isInReport = true;
                    }
                    UserInfo tmpInfo = null;
                    bool isFind = dicPlayers.TryGetValue (userid,out tmpInfo);
                    if (isFind && tmpInfo != null) {
                        tmpInfo.amount = data.m_finalChips;
                    }
                    // 服务器广播的数据，修改参与游戏的玩家信息，这个不影响之后重连的人更新玩家信息
                    UserBaseInfo tmpUserBaseInfo = new UserBaseInfo ();
                    if (this.m_playerInfoModel.GetPlayerInfo (userid, ref tmpUserBaseInfo)) {
                        tmpUserBaseInfo.userTotalChips = Convert.ToUInt64(data.m_finalChips);
                        this.m_playerInfoModel.SetPlayerInfo (userid, tmpUserBaseInfo);
                    }
                }
                this.m_model.SetPlayers (dicPlayers);
                // 显示结算界面
                this.m_model.SetLastScoringPlayers(normalscoringPlayers);
                Dictionary<int, UserInfo>.Enumerator tempEnumerator = dicPlayers.GetEnumerator ();
                while (tempEnumerator.MoveNext ()) {         
                    UserInfo temp = tempEnumerator.Current.Value;
                    this.m_dispatcher.Dispatch (SeatViewEvent.EVENT_UPDATE_USERINFO, temp);
                }
                // The report opens with the configured WaitScoringTime, the game-over type and
                // whether the local player is in it. Then the table cards, the join-game info and
                // the hand, pool and seat views are cleared, and the chip pool shows zero.
                int scoreTimeout = this.m_model.GetTimeConfig().WaitScoringTime;
                this.StartScoreCountDown(scoreTimeout);
                object[] obj = { arrPlayers , scoreTimeout , request.gameoverType , isInReport};
                this.m_dispatcher.Dispatch(FinalReportCtrlEvent.EVENT_APPERA_FINAL_REPORT , obj);
                this._cardModel.ClearTableCardModel ();
                this.m_model.ClearLastJoinGamePlayerInfo();
                this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_HANDCARD_VIEW);
                this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_CLEAR_POKER_POOL_VIEW);
                this.m_dispatcher.Dispatch (TableCtrlEvent.EVENT_RESET_SEAT_VIEW);
                // 让桌子的筹码显示归零
                this.m_dispatcher.Dispatch (PokerPoolCtrlEvent.EVENT_UPDATE_CHIP_POOL_VIEW, 0);
            };
            this._enqueueCtrlCmd (_startBalancing, "_startBalancing");

            // 结算后更新玩家结算状态
            CmdHandlerV _updateAllScoringStatus = (string tag, System.Object ext) => {
                this._updateAllScoringStatus(tag , ext);
            };
            this._enqueueCtrlCmd(_updateAllScoringStatus, "GameOver_updateScoreStatus");
        }
        // 收到聊天消息
        private void onRcvPlayerChat (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerChatRequest request = network.Msg as GG_GameMsg.GG_PlayerChatRequest;
            // Messages from the local player are skipped, so their own chat is not shown twice.
            // Chat text is decoded as UTF-8.
            if (this.m_userBaseInfo.GetUserId () == request.chatUserId) {
                return;
            }
            string content = System.Text.Encoding.UTF8.GetString (request.chatContent);
            int posId = this.m_model.GetPosIdByUserId (request.chatUserId);
            object[] obj = new object[] { posId, content };
            this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SHOW_CHAT, obj);
        }

        private void onPlayerFaceShow (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerFaceShowRequest request = network.Msg as GG_GameMsg.GG_PlayerFaceShowRequest;
            // The local player's own faces are skipped.
            if (this.m_userBaseInfo.GetUserId () == request.userId) {
                return;
            }
            object[] obj = new object[] { this.m_model.GetPosIdByUserId (request.userId), request.faceId };
            this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_SHOW_FACE, obj);
        }

        // 收到道具
        private void onPlayerUseProp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerUsePropsRequest request = network.Msg as GG_GameMsg.GG_PlayerUsePropsRequest;
            // 发送者是自己不显示
            if (this.m_userBaseInfo.GetUserId () == request.applyUserId) {
                return;
            }
            // Prop names are decoded with Encoding.Default, unlike chat text. The event carries
            // the sender's and receiver's positions.
            string pName = System.Text.Encoding.Default.GetString (request.propsName);
            object[] obj = new object[] { pName, this.m_model.GetPosIdByUserId (request.applyUserId), this.m_model.GetPosIdByUserId (request.acceptUserId) };
            this.m_dispatcher.Dispatch ("Play_Porp_Anim_Event", obj);
        }

        // 收到筹码改变
        private void onRcvPlayerChipsChanged (IEvent evt) {
            // Applies only when the local player is seated. evt.data must hold the new chip amount
            // as a long, which is stored on their UserInfo and sent to their seat.
            if (this.m_model.IsMyselfSitdown ()) {
                UserInfo userInfo = this.m_model.GetPlayers () [this.m_userBaseInfo.GetUserId ()];
                int posId = this.m_model.GetPosIdByUserId (userInfo.userid);
                long playerChips = userInfo.amount = (long)evt.data;
                bool isSelf = (posId == 0) ? true : false;
                object[] obj = new object[] { posId, playerChips, isSelf };
                this.m_dispatcher.Dispatch (SeatCtrlEvent.EVENT_UPDATE_PLAYER_CHANGE_CHIPS, obj);
            }
        }
        // 站起响应
        private void onRcvPlayerStandup (IEvent evt) {
            // The scoring check runs when the message arrives, reading the round state before any
            // queued step changes it.
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_PlayerStandUpRequest request = network.Msg as GG_GameMsg.GG_PlayerStandUpRequest;

            // 如果 request.userid 在 结算时退出游戏 ， 记录
            this._checkScoringPlayerStandup(request.userId , request.standUpReason);

            // 记录是否正在等待换房间
            bool isChangeRoom = this.tableState.IsWaitChangeRoom;
            // isChangeRoom is captured on arrival. Inside the step, the live flag decides whether
            // the local player goes back to the lobby.
            CmdHandlerV playerStandup = (string tag, System.Object obj) => {
                int posId = this.m_model.GetPosIdByUserId (request.userId);
                this.UpdateScoringStatus(posId, 0);
                // 更新玩家数据模型
                Dictionary<int, UserInfo> dic = this.m_model.GetPlayers ();
                if (dic.ContainsKey (request.userId)) {
                    dic.Remove (request.userId);
                    this.m_model.SetPlayers (dic);
                    // When only the local player remains seated, their wait-for-next-round tip is
                    // hidden.
                    if (dic.Count == 1 && dic.ContainsKey (this.m_userBaseInfo.GetUserId ())) {
                        this._updateMyselfInfoTips(false, PlayerInfoTipsType.WaitForNextRound);       // 自己的玩家信息状态取消显示
                    }
                }
                if (this.isMyself (request.userId)) {
                    this.tableState.IsMyselfPlaying = false;
                    this._showChangeRoomBtn();
                    this.tableState.SetSittingState (SittingStateType.RunningStandingUpAction);
                    // Reason 2 with no bankruptcies so far marks the bankrupt data as below the
                    // minimum chips.
                    if ( 2 == request.standUpReason ) {
                        BankruptData data = ObdaVel.Public.GlobalUserBaseInfo.GetInstance().GetBankruptData();
                        if (data.m_bankruptTimes == 0) {
                            data.bLessMinChip = true;
                            ObdaVel.Public.GlobalUserBaseInfo.GetInstance().SetBankruptData(data);
                        }

                    }
                    // A pending room change takes in the stand-up. Otherwise the local player
                    // returns to the lobby.
                    if (this.tableState.IsWaitChangeRoom) {
                        this.tableState.IsWaitChangeRoom = false;
                    }
                    else {
                        this.m_dispatcher.Dispatch(TableCtrlEvent.CMD_GO_BACK_TO_LOBBY);
                    }
                }
                // 不管是游戏中 还是不游戏中 站起 都需要更新界面
                this._playerStandup(posId, this.isMyself(request.userId));
                m_dispatcher.Dispatch(PlayerInfoViewEvent.Event_Update_ChangeRoom_Visible , false );
            };
            // In READY the stand-up applies at once. In any other state it waits in the queue
            // behind round animations.
            if ((this.tableState.RoundState == RoundStateType.READY)) {
                playerStandup("playerStandup", null);
                if ( !isChangeRoom ) { // 如果不是换房间，刷新座位区域按钮
                    this.updateSeatButtonsState("onRcvPlayerStandup-updateSeatBtn", null);
                }
            } else {
                this._enqueueCtrlCmd (playerStandup, "playerStandup");
                if ( !isChangeRoom) {
                    this._enqueueCtrlCmd (this.updateSeatButtonsState, "onRcvPlayerStandup-updateSeatBtn");
                }
            }
        }

        // 接收 新玩家加入 游戏桌的 广播消息，
        private void onRcvPlayerSitdown (IEvent evt) {
            GG_GameMsg.GG_PlayerSitDownRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerSitDownRequest;

            // 将服务器下发的入座数据装配到userinfo
            UserInfo userInfo = new UserInfo ();
            // The seat number from the message is stored as idInTable.
            userInfo.userid = request.userId;
            userInfo.idInTable = request.seatNumber;
            userInfo.userName = System.Text.Encoding.Default.GetString (request.playerName);
            CtrlCallback0 updateModel = () => {
                Dictionary<int, UserInfo> dictPlayers = this.m_model.GetPlayers ();
                // A user already seated is not added twice. Setting the seat highlight flag here
                // lets _playerSitdown use it up for the local player.
                if (!dictPlayers.ContainsKey (userInfo.userid)) {
                    dictPlayers.Add (userInfo.userid, userInfo);
                    this.m_model.SetPlayers (dictPlayers);
                }
                int posId2 = this.m_model.GetPosIdByUserId (userInfo.userid);
                // 重新入座重新显示结算按钮是否可以点击
                this.UpdateScoringStatus (posId2, 0);
                this.m_model.SetShowSeatHilightTips (true);
            };
            CmdHandlerV normalSitdownAction = (string tag, System.Object ext) => {
                int posId2 = this.m_model.GetPosIdByUserId (userInfo.userid);
                this.tableState.SetSittingState (SittingStateType.RunningNormalSittingDownAction);
                this._playerSitdown (posId2, userInfo, false, true);

                this.m_playerInfoModel.RegisterPlayerInfoMsgHandler (userInfo.userid, this, this._OnUpdateUserInfo, true);
            };
            CmdHandlerV updateOtherViews = (string tag, System.Object ext) => {
                int posId2 = this.m_model.GetPosIdByUserId (userInfo.userid);
                this.updateSeatButtonsState (tag, null);
                bool isRoundProcessing = false;
                if (this.isRoundProcessing ()) {
                    isRoundProcessing = true;
                }
                this.updatePlayerWatchState (posId2, isRoundProcessing); // 是否桌上有游戏正在进行

                if ( !this.tableState.IsMyselfPlaying && posId2 == 0) {
                    _showChangeRoomBtn();
                }
            };

            // A player already in the seated map is ignored, so a repeated sit-down message
            // changes nothing.
            CmdHandlerV _normalSitdown = (string tag, System.Object ext) => {
                Dictionary<int, UserInfo> dictPlayers = this.m_model.GetPlayers ();
                if (dictPlayers.ContainsKey (request.userId)) {
                    return;
                }

                updateModel ();
                normalSitdownAction (tag, ext);
                updateOtherViews (tag, ext);
            };
            // Between rounds the sit-down applies at once; during a round it is queued.
            if (this.tableState.RoundState == RoundStateType.READY || this.tableState.RoundState == RoundStateType.UNREADY) {
                _normalSitdown ("normalSitdown", null);
            } else {
                this._enqueueCtrlCmd (_normalSitdown, "normalSitdown");
            }
        }

        // 关闭自己的宝箱状态
        private void onRcvPlayerCloseAccountBox (IEvent evt) {
            string logTag = "onRcvPlayerCloseAccountBox";
            GG_GameMsg.GG_PlayerCloseAccountBoxRequest playerCloseAccountBox = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerCloseAccountBoxRequest;
            // A message of the wrong type is logged and ignored.
            if (playerCloseAccountBox == null) {
                TFDebugLog.Error (logTag, " recv invalid request");
                return;
            }
            // 更新玩家是否处于开宝箱状态
            CmdHandlerV updatePlayerAllReadyStatus = (string tag, System.Object ext) => {
                int posId = this.m_model.GetPosIdByUserId (playerCloseAccountBox.userId);
                this.UpdateScoringStatus(posId , 0);
                // Closing the report clears the scoring state. In READY, UNREADY or BALANCING the
                // seat also shows complete.
                if (tableState.RoundState == RoundStateType.READY || tableState.RoundState == RoundStateType.UNREADY || tableState.RoundState == RoundStateType.BALANCING) {
                    this._showCompleteFlag(posId);
                }

            };
            this._enqueueCtrlCmd (updatePlayerAllReadyStatus, "updatePlayerAllReadyStatus");
        }

        private void onRcvPlayerQuitRoom (IEvent evt) {
            string tag = "onRcvPlayerQuitRoom";
            GG_GameMsg.GG_PlayerQuitRoomRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerQuitRoomRequest;
            if (request == null) {
                TFDebugLog.Error (tag, " recv invalid request ");
                return;
            }
            if (this.isMyself (request.userId)) {
                return;
            }
        }

        // 接收处理他人的转发消息
        private void onRcvTransmitMessage (IEvent evt) {
            GG_GameMsg.GG_PlayerTransmitMessageRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerTransmitMessageRequest;
            // Only friend requests and gift changes are acted on. Their JSON payloads are decoded
            // with Encoding.Default.
            switch ((TransmitMsgType)request.transmitMsgType) {
                case TransmitMsgType.TransmitMsgType_Advanced_Emotion: {
                        break;
                    }
                case TransmitMsgType.TransmitMsgType_Add_Friends: {
                        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(System.Text.Encoding.Default.GetString(request.transmitJsonData));
                        int sendId = JsonHelper.GetIntFromObj(jd, "user_id", 0);
                        int friendId = JsonHelper.GetIntFromObj(jd, "friend_id", 0);
                        this.onRcvAddFriend(sendId, friendId);
                        break;
                    }
                case TransmitMsgType.TransmitMsgType_Present_Photo: {
                        break;
                    }
                case TransmitMsgType.TransmitMsgType_My_Gift_Change: {
                        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(System.Text.Encoding.Default.GetString(request.transmitJsonData));
                        // Missing keys fall back to -1 or null, which onRcvApplyMyGiftChange
                        // rejects.
                        int userId = JsonHelper.GetIntFromObj(jd, "user_id", -1);
                        int giftId = JsonHelper.GetIntFromObj(jd, "gift_id", -1);
                        int isUsing = JsonHelper.GetIntFromObj(jd, "is_using", -1);
                        string giftUrl = JsonHelper.GetStringFromObj(jd, "gift_url", null);
                        this.onRcvApplyMyGiftChange(userId, giftId, isUsing, giftUrl);
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// 收到添加好友
        /// </summary>
        /// <param name="nSendId"></param>
        /// <param name="nFriendId"></param>
        void onRcvAddFriend(int nSendId , int nFriendId) {
            // When the local player sent the request, the friend flag is set on the cached
            // profile. Otherwise an animation runs between the two positions, but only when both
            // are 0 to 4.
            if (nSendId == this.m_userBaseInfo.GetUserId()) {
                UserBaseInfo baseInfo = null;
                if (this.m_playerInfoModel.GetPlayerInfo(nFriendId, ref baseInfo)) {
                    baseInfo.bIsFriend = true;
                    this.m_playerInfoModel.SetPlayerInfo(nFriendId,baseInfo);
                }
                return;
            }
            int nSendPos = this.m_model.GetPosIdByUserId(nSendId);
            int nFriendPos = this.m_model.GetPosIdByUserId(nFriendId);
            if (nSendPos >=0 && nSendPos < 5 && nFriendPos >= 0 && nFriendPos < 5) {
                object[] param = new object[] { nSendPos, nFriendPos };
                this.m_dispatcher.Dispatch("Play_Add_Friend_Anim_Event", param);
            }
        }
        private void onRcvPlayerPresentGift(IEvent evt) {
            GG_GameMsg.GG_PlayerPresentGiftRequest request = (evt.data as ObdaVel.Network.GameMessage).Msg as GG_GameMsg.GG_PlayerPresentGiftRequest;
            if(null == request) {
                return;
            }
            int presentId = request.presenterId;
            // Gifts sent by the local player are skipped.
            if( this.m_userBaseInfo.GetUserId() == request.presenterId ) {
                return;
            }
            int giftId = request.giftId;
            List<int> alist = request.acceptorId;
            object[] obj = { presentId, giftId, alist };
            m_dispatcher.Dispatch(GiftStoreEvent.Event_Send_Gift_Fly_Anim, obj);
        }
        /// <summary>
        /// 接收自己卡片id改变
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="giftId"></param>
        /// <param name="isUsing"></param>
        /// <param name="giftUrl"></param>
        void onRcvApplyMyGiftChange(int userId, int giftId, int isUsing, string giftUrl) {
            // Each field is checked against its fallback value. Any missing one is logged and
            // stops the update.
            if (userId == -1) {
                TFDebugLog.Error("ServiceNotify | onRcvApplyMyGiftChange | userId is error");
                return;
            }
            if (giftId == -1) {
                TFDebugLog.Error("ServiceNotify | onRcvApplyMyGiftChange | giftId is error");
                return;
            }
            if (isUsing == -1) {
                TFDebugLog.Error("ServiceNotify | onRcvApplyMyGiftChange | isUsing is error");
                return;
            }
            if (string.IsNullOrEmpty(giftUrl)) {
                TFDebugLog.Error("ServiceNotify | onRcvApplyMyGiftChange | giftUrl is error");
                return;
            }
            UserBaseInfo baseInfo = null;
            // The cached profile is updated only if it exists, while the change event is
            // dispatched either way.
            if (this.m_playerInfoModel.GetPlayerInfo(userId, ref baseInfo)) {
                baseInfo.userGiftId = giftId;
                baseInfo.cGiftUrl = giftUrl;
                this.m_playerInfoModel.SetPlayerInfo(userId, baseInfo);
            }
            object[] obj = { userId, giftId, isUsing, giftUrl };
            m_dispatcher.Dispatch(GiftStoreEvent.Event_Apply_Player_Change_Gift, obj);
        }
        private void onApplyUserTokenResp(IEvent evt) {
            ObdaVel.Network.GameMessage rsp = evt.data as ObdaVel.Network.GameMessage;
            // A missing message or header counts as failure 101.
            if (rsp == null || rsp.Header == null) {
                TFDebugLog.Error("[ServiceMsgHandlerOnApplyUserTokenResp]: parse GameMessage failed");
                this._handleUserTokenFailed(101);
                return;
            }
            // A non-zero result is passed on as the error code.
            if (rsp.ResponseResult != 0) {
                TFDebugLog.Error("[ServiceMsgHandlerOnApplyUserTokenResp]: response failed, ", rsp.ResponseResult);     // 非0保留的值,具体失败原因
                this._handleUserTokenFailed(rsp.ResponseResult);
                return;
            }
            // 发送进入房间请求
            uint errCode = this.m_facade.send_GG_CMD_ENTER_AREA (true ,true);
            if (errCode == 0) {
                TFDebugLog.Error ("OnUserTokenGame: send enter-area failed ");
                this._handleEnterRoomFailed (-1);
            }
        }
        private void onApplyEnterAreaResp(IEvent evt) {
            ObdaVel.Network.GameMessage rsp = evt.data as ObdaVel.Network.GameMessage;
            if (null == rsp) {
                TFDebugLog.Error ("[onApplyEnterAreaResp]: parse GameMessage failed");
                this._handleEnterRoomFailed (101);
                return;
            }
            // On success the flush-room request is sent, unless the service was reopened by
            // reconnect. The reconnect flag is always cleared, so the next entry requests a flush.
            if (rsp.ResponseResult == 0) {
                if (!this.m_service.IsServiceOpenByReconnect) { // 不是服务器层面的断线重连，请求刷新房间
                    uint ret = this.m_facade.send_GG_CMD_APPLY_FLUSHROOM ();
                    if (ret == 0) {
                        TFDebugLog.Error ("EnterRoomResp: send flush-room failed ");
                        this._handleFlushRoomFailed (-1);
                    }
                }
                this.m_service.IsServiceOpenByReconnect = false;
                return;
            }
            // 筹码不足，返回大厅
            if (rsp.ResponseResult == 105) {
                this._gSceneStatus.LastEnterRoomFailedCode = EnterTableErrorCode.FAILED_CHIP_NOT_ENOUGH;
                this.m_dispatcher.Dispatch(TableCtrlEvent.CMD_GO_BACK_TO_LOBBY);
                return;
            }
            // 房间位置已满，申请换房间
            if(rsp.ResponseResult == 109) {
                 this.m_dispatcher.Dispatch(ServiceEvent.Send_Apply_ChangeRoom_Event);
                 return;
            }

            // 错误输出日志
            TFDebugLog.Error("[onApplyEnterAreaResp]: response failed: ", rsp.ResponseResult.ToString());
            this._handleEnterRoomFailed(rsp.ResponseResult);
        }

        private void onApplyFlushRoomResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            if (network == null) {
                TFDebugLog.Error ("[onApplyFlushRoomResp]: parse GameMessage failed");
                _handleFlushRoomFailed (101);
                return;
            }
            // Only failures are handled here, because the room data itself arrives as
            // GG_CMD_FLUSH_ROOM. Code 104 sends enter-area again; anything else goes to the retry
            // logic.
            if (network.ResponseResult != 0) {
                TFDebugLog.Error ("[onApplyFlushRoomResp]: response failed: ", network.ResponseResult.ToString ());
                if (network.ResponseResult == 104) { // 尚未进入房间
                    uint errCode = this.m_facade.send_GG_CMD_ENTER_AREA (true , true);
                    if (errCode == 0) {
                        TFDebugLog.Error ("onFlushRoomResp: send enter-area failed ");
                        this._handleEnterRoomFailed (-1);
                    }
                } else {
                    _handleFlushRoomFailed (network.ResponseResult);
                }
            }
        }

        // 处理出牌响应
        private void onApplyPostCardResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyPostCardResponse response = network.Msg as GG_GameMsg.GG_ApplyPostCardResponse;
            // A rejected post is checked against the server's hand. A different count, or
            // different cards after both lists are sorted by point, resets the hand and pool to
            // the server's.
            if (network.ResponseResult != 0) {
                // 服务器回复出牌失败时，与服务器下发的手牌校对
                m_model.SetCheckPostFailedPoker(true);
                // Sorting happens on a new list, so the model's hand order is untouched.
                List<ObdaVel.Poker_Card.Rummy.Poker> curHandCards = new List<ObdaVel.Poker_Card.Rummy.Poker>();
                curHandCards.AddRange(this._cardModel.GetHandcards());
                List<ObdaVel.Poker_Card.Rummy.Poker> pbHandCards = PokerCalculate.ConverGGPokersToPokers(response.handCards);
                if(response.handCards.Count != curHandCards.Count) {
                    this._resetPostPokerFailed(pbHandCards, response.poolCards);
                    return;
                }
                GG_Combination.SorPokerListByPoint(curHandCards);
                GG_Combination.SorPokerListByPoint(pbHandCards);

                bool isSameHandCards =GG_Combination.isPokerListEqual(curHandCards, pbHandCards);
                if (isSameHandCards == false) {
                    this._resetPostPokerFailed(pbHandCards, response.poolCards);
                }
            }
        }

        private void _resetPostPokerFailed(List<ObdaVel.Poker_Card.Rummy.Poker> handCards , List<GG_GameMsg.GG_PokerCard> poolCards) {
            List<ObdaVel.Poker_Card.Rummy.Poker> newPoolCards = PokerCalculate.ConverGGPokersToPokers(poolCards);
            // The pool is replaced and redrawn. If the player was mid-post, the post animation
            // stops and the turn returns to waiting for a post, with collating enabled again. The
            // hand and its combination are then reset.
            if (null != newPoolCards) {
                this._cardModel.SetPoolPokers(newPoolCards);
                ObdaVel.Poker_Card.Rummy.Poker poolPoker = this._cardModel.PeekPoolPoker();
                this._cardModel.MarkWildcardFlag(poolPoker);
                int poolPokerNum = this._cardModel.GetPoolPokerNum();
                object[] obj = { poolPoker, poolPokerNum };
                this.m_dispatcher.Dispatch(PokerPoolCtrlEvent.EVENT_UPDATE_POKER_POOL_VIEW, obj);
                if (this.tableState.PlayerState == PlayerStateType.POSTING_CARD) {
                    this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_STOP_POST_POKER_ANI);
                    this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, true);
                    this.tableState.SetRoundState(RoundStateType.WAITING_PLAYER_POST_CARD);
                    this.tableState.PlayerState = PlayerStateType.WAIT_FOR_POST;
                    m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_ENABLE_COLLATING_BTN_EVENT, true);
                }
                this._cardModel.SetHandcardPokers(handCards);
                ObdaVel.Poker_Card.Rummy.PokerModelCombination handComb = this._cardModel.GetHandcardComb();
                this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_RESET_HANDCARD_MODEL_COMB, handComb);
            }
        }
        private void onApplyRoomStatus (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyRoomStatusResponse response = network.Msg as GG_GameMsg.GG_ApplyRoomStatusResponse;
            // A player in the round must confirm leaving; others send the quit request directly.
            if (this.tableState.IsMyselfPlaying) {
                this.m_dispatcher.Dispatch(TableCtrlEvent.CMD_SHOW_QUIT_ROOM_POP);
            } else {
                this.m_dispatcher.Dispatch(ServiceEvent.Send_Apply_Quit_Room_Event);
            }
        }
        private void onApplyPlayerSeatResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
        }
        private void onApplyStandupResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
        }

        private void onApplyAutoStandupResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            if (network.ResponseResult == 0) {
                this.tableState.IsPrepareAutoStandUp = true;
            }
        }

        private void onApplyCancleAutoStandupResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            if (network.ResponseResult == 0) {
                this.tableState.IsPrepareAutoStandUp = false;
            }
        }

        private void _onApplyQuitRoomResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
        }

        private void _onRcvApplyDeclareResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyDeclareResponse response = network.Msg as GG_GameMsg.GG_ApplyDeclareResponse;
            // A failed winner declaration logs the hand as [point,color] pairs. It then shows the
            // declare button again as a winner option, enables posting again and runs the
            // network-error logic with the result code.
            if (network.ResponseResult != 0) {
                ///赢家胡牌失败，恢复胡牌按钮
                TFDebugLog.Error("_onRcvApplyDeclareResp: winner declare failed. errCode: ", network.ResponseResult);
                List<ObdaVel.Poker_Card.Rummy.Poker> arrHandcards = this._cardModel.GetHandcards();
                string msg = string.Empty;
                for (int i = 0; i < arrHandcards.Count; i++) {
                    msg = ObdaVel.Utils.StringBuilderHelper.GetPathString(msg, "[", arrHandcards[i].m_point.ToString(), ",", arrHandcards[i].m_color.ToString(), "]");
                }
                TFDebugLog.Error(msg);
                this.m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, new object[] { true, true });
                this.m_dispatcher.Dispatch(HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, true);
                this._handleNetworkError(network.ResponseResult);
                return;
            }
        }

        private void _onRcvApplyLostDeclareResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyLoseDeclareResponse response = network.Msg as GG_GameMsg.GG_ApplyLoseDeclareResponse;
            // A failed loser declaration does the same, but shows the declare button as a
            // non-winner option and leaves posting alone.
            if (network.ResponseResult != 0) {
                TFDebugLog.Error("_onRcvApplyLostDeclareResp:  Loser declare failed. errCode: ", network.ResponseResult);
                ///输家胡牌失败，恢复胡牌按钮
                List<ObdaVel.Poker_Card.Rummy.Poker> activeHandcards = this._cardModel.GetHandcards();
                string msg = "Loser card: ";
                for (int i = 0; i < activeHandcards.Count; i++) {
                    msg = ObdaVel.Utils.StringBuilderHelper.GetPathString(msg, "[", activeHandcards[i].m_point.ToString(), ",", activeHandcards[i].m_color.ToString(), "]");
                }
                TFDebugLog.Error(msg);
                this.m_dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_DECLARE_BTN, new object[] { true , false});
                this._handleNetworkError(network.ResponseResult);
                return;
            }
        }

        private void _onApplyTrusteeOffResp (IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyTrusteeOffResponse response = network.Msg as GG_GameMsg.GG_ApplyTrusteeOffResponse;
            // Any failed trustee-off reply goes to the retry logic.
            if (network.ResponseResult != 0) {
                this._handleNetworkError (network.ResponseResult);
            }
        }

        private void _onApplyDrawCardResp(IEvent evt) {
            ObdaVel.Network.GameMessage network = evt.data as ObdaVel.Network.GameMessage;
            GG_GameMsg.GG_ApplyDigCardResponse response = network.Msg as GG_GameMsg.GG_ApplyDigCardResponse;
        }
        /// <summary>
        /// Fixed names that pair each TimerManager registration with its unregistration.
        /// </summary>
        private static string Table_Reconnect_Timeout_Timer = "Table_Reconnect_Timeout_Timer";
        private static string Table_Reconnect_Delay_Timer = "Table_Reconnect_Delay_Timer";

        /// <summary>
        /// Parameterless step that runs inside a queued command rather than being queued by itself.
        /// </summary>
        private delegate void CtrlCallback0();
        #endregion
    }
}
