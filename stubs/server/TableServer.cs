// Part of the game's server stand-in: the table (game) server: a plain 13-card Rummy table where bots fill the seats.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using GG_GameCmd;
using GG_GameMsg;
using GG_SystemMsg;
using ObdaVel.Poker_Card.Rummy;

namespace ObdaVel.Server
{
    /// <summary>
    /// Listens on ServerState.TableHost. A room id names its table (see NetRooms); the table is
    /// made when the first player enters. The client logs in with its token, enters the room, asks
    /// for the room's state (GG_CMD_FLUSH_ROOM answers) and then plays; the tables run on a clock.
    /// </summary>
    public class TableServer : NetServer
    {
        private readonly ServerState m_state;
        private readonly Dictionary<int, RummyTable> m_tables = new Dictionary<int, RummyTable>();
        private Timer m_clock;

        public TableServer(ServerState state) : base("table", state.TableHost)
        {
            m_state = state;
            m_state.SeatedBot = (room, id) => m_tables.ContainsKey(room) ? m_tables[room].Bot(id) : null;
            m_clock = new Timer(_ => _tick(), null, 200, 200);
        }

        private void _tick()
        {
            lock (Gate)
            {
                foreach (RummyTable t in m_tables.Values.ToList())
                {
                    try
                    {
                        t.Tick(DateTime.UtcNow);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("[table] room " + t.RoomId + ": " + ex);
                    }
                }
            }
        }

        /// <summary>Players (not bots) seated at tables of that blind.</summary>
        public int PlayingCount(long blind)
        {
            return m_tables.Values.Where(t => t.Blind == blind).Sum(t => t.HumanCount);
        }

        protected override void OnPacket(NetConn conn, NetPacket p)
        {
            GG_EnumGameCmd cmd = (GG_EnumGameCmd)p.Header.cmdtype;
            if (cmd == GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR)
            {
                GG_UserTokenLoginRequest login = p.Read<GG_UserTokenLoginRequest>();
                conn.User = login.userToken == null ? null : m_state.FindByToken(Encoding.UTF8.GetString(login.userToken));
                m_state.Heard(conn.User, p.Header.cmdtype);
                conn.Reply(p, conn.User != null ? 0 : 1, new GG_UserTokenLoginResponse());
                return;
            }
            if (conn.User == null)
            {
                conn.Reply(p, 1, new GG_NormalResponse());
                return;
            }
            m_state.Heard(conn.User, p.Header.cmdtype);
            if (cmd == GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM)
            {
                GG_ApplyEnterRoomRequest req = p.Read<GG_ApplyEnterRoomRequest>();
                long blind = NetRooms.BlindOf(req.roomId);
                if (blind == 0)
                {
                    conn.Reply(p, 1, new GG_ApplyEnterRoomResponse());
                    return;
                }
                RummyTable table;
                if (!m_tables.TryGetValue(req.roomId, out table))
                {
                    table = new RummyTable(this, req.roomId, blind);
                    m_tables[req.roomId] = table;
                }
                if (conn.Tag is RummyTable old && old != table)
                {
                    old.Quit(conn);
                }
                int result = table.Enter(conn, req.playerName == null ? conn.User.Name : Encoding.UTF8.GetString(req.playerName));
                conn.Reply(p, result, new GG_ApplyEnterRoomResponse());
                return;
            }
            RummyTable at = conn.Tag as RummyTable;
            if (at == null)
            {
                // 104: not in a room, the client enters again.
                conn.Reply(p, 104, new GG_NormalResponse());
                return;
            }
            at.Handle(conn, p);
        }

        protected override void OnClosed(NetConn conn)
        {
            RummyTable table = conn.Tag as RummyTable;
            if (table != null)
            {
                table.Disconnected(conn);
            }
        }

        /// <summary>Books a player's game result on the account (ServerState.AddChips tells the hall).</summary>
        internal void Settle(User user, long delta)
        {
            m_state.AddChips(user, delta, "rummy room result");
            m_state.AddExp(user, delta > 0 ? ServerState.ExpPerWin : ServerState.ExpPerRound);
            if (delta > 0)
            {
                user.Wins++;
                user.MaxWin = Math.Max(user.MaxWin, delta);
            }
            else
            {
                user.Losses++;
            }
        }

        internal ServerState State { get { return m_state; } }

        internal void Remove(RummyTable table)
        {
            m_tables.Remove(table.RoomId);
        }
    }

    internal class Seat
    {
        public int No;
        public int UserId;
        public string Name;
        public long Chips;
        public User User;            // null for a bot
        public NetConn Conn;         // null for a bot or while the player is away
        public bool Trustee;
        public bool InRound;
        public bool Dropped;
        public bool Declared;        // won with a valid show
        public bool LoseDeclared;
        public bool Drawn;           // has drawn at least once this round
        public int Score;
        public List<GG_PokerCard> Hand = new List<GG_PokerCard>();
        public List<PB_CardGroup> Groups;

        public bool IsBot { get { return User == null; } }
    }

    /// <summary>
    /// One room's table. Round: wait, deal 13 cards each from two decks with two printed jokers
    /// and one open wild card, then each player in turn draws (deck or open pile) and discards.
    /// A player wins by declaring a valid show (all 13 cards in sets and sequences, at least two
    /// sequences, one of them pure); the others score their unmatched cards, at most 80. A drop
    /// costs 20 before the first draw and 40 after; a wrong show counts as a drop of 80. A player
    /// pays score x blind to the winner. Bots draw from the deck and discard their highest card.
    /// </summary>
    internal class RummyTable
    {
        // Round states as the client reads GG_FlushRoomRequest.gameStatus.
        private const int UNREADY = 1, READY = 2, DEALING = 4, WAIT_DRAW = 8, WAIT_POST = 16, DECLARING = 32, BALANCING = 64;
        // Player status (GG_PlayerInfo.EnumPlayerStatus) and the trustee bit.
        private const int ST_WAIT_NEXT = 1, ST_UNREADY = 2, ST_PLAYING = 3, ST_DROP = 4, ST_DECLARE = 5, ST_TRUSTEE = 0x80;
        private const int SEATS = 5, HAND = 13, DROP_FIRST = 20, DROP_MIDDLE = 40;
        private const int DRAW_SEC = 15, POST_SEC = 15, SCORE_SEC = 8, DECLARE_SEC = 15, DECLARE_LATE_SEC = 5, WAIT_SEC = 5, DEAL_SEC = 4, BOT_SEC = 1, AWAY_SEC = 30;

        private readonly TableServer m_server;
        private readonly Random m_random = new Random();
        private readonly Seat[] m_seats = new Seat[SEATS];
        private readonly HashSet<NetConn> m_conns = new HashSet<NetConn>();
        private readonly List<Seat> m_round = new List<Seat>();
        private readonly List<GG_PokerCard> m_deck = new List<GG_PokerCard>();
        private readonly List<GG_PokerCard> m_pool = new List<GG_PokerCard>();   // bottom first
        private GG_PokerCard m_wild;
        private int m_state = UNREADY;
        private Seat m_active;
        private Seat m_winner;
        private int m_dealer = -1;
        private DateTime m_deadline;
        private DateTime m_actAt;
        private DateTime m_lastHuman = DateTime.UtcNow;

        public readonly int RoomId;
        public readonly long Blind;

        public RummyTable(TableServer server, int roomId, long blind)
        {
            m_server = server;
            RoomId = roomId;
            Blind = blind;
        }

        /// <summary>A bot seated here, as an account of its seat's id, name and chips; null when none.</summary>
        public User Bot(uint id)
        {
            Seat bot = m_seats.FirstOrDefault(s => s != null && s.IsBot && s.UserId == id);
            return bot == null ? null : new User { Id = id, Name = bot.Name, Chips = bot.Chips };
        }

        public int HumanCount { get { return m_seats.Count(s => s != null && !s.IsBot); } }

        private long MinCarry { get { return NetRooms.MinCarry(Blind); } }

        private int JokerPoint { get { return m_wild == null ? 0 : m_wild.point; } }

        // ---- entering and leaving ----

        /// <summary>0 when seated, 105 when the player's chips are below the minimum carry, 109 when the table is full.</summary>
        public int Enter(NetConn conn, string name)
        {
            Seat seat = m_seats.FirstOrDefault(s => s != null && s.User == conn.User);
            if (seat == null)
            {
                if (conn.User.Chips < MinCarry)
                {
                    return 105;
                }
                int free = Array.FindIndex(m_seats, s => s == null);
                if (free < 0)
                {
                    free = Array.FindIndex(m_seats, s => s.IsBot && !s.InRound);
                }
                if (free < 0)
                {
                    return 109;
                }
                if (m_seats[free] != null)
                {
                    _removeSeat(m_seats[free], true);
                }
                seat = new Seat { No = free, UserId = (int)conn.User.Id, Name = name, Chips = conn.User.Chips, User = conn.User };
                _sit(seat);
                _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_SITDOWN, new GG_PlayerSitDownRequest { userId = seat.UserId, playerName = Encoding.UTF8.GetBytes(name), seatNumber = free });
            }
            // The connection hears the table's notices from its first room refresh on.
            seat.Conn = conn;
            conn.Tag = this;
            _fillBots();
            return 0;
        }

        /// <summary>The player leaves the room (quit or change room): drops from a running round, frees the seat.</summary>
        public void Quit(NetConn conn)
        {
            m_conns.Remove(conn);
            conn.Tag = null;
            Seat seat = _seatOf(conn);
            if (seat != null)
            {
                _removeSeat(seat, true);
                _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_QUIT_ROOM, new GG_PlayerQuitRoomRequest { userId = seat.UserId });
            }
        }

        /// <summary>The connection ended: a player in a round stays seated and is played for until they come back (or the table closes the round for players waiting at it).</summary>
        public void Disconnected(NetConn conn)
        {
            m_conns.Remove(conn);
            Seat seat = _seatOf(conn);
            if (seat == null)
            {
                return;
            }
            seat.Conn = null;
            if (seat.InRound && !seat.Dropped && _playing)
            {
                seat.Trustee = true;
            }
            else
            {
                _removeSeat(seat, true);
            }
        }

        private bool _playing { get { return m_state == DEALING || m_state == WAIT_DRAW || m_state == WAIT_POST || m_state == DECLARING; } }

        private Seat _seatOf(NetConn conn)
        {
            return m_seats.FirstOrDefault(s => s != null && s.Conn == conn);
        }

        private void _removeSeat(Seat seat, bool tell)
        {
            if (seat.InRound && !seat.Dropped && !seat.Declared && _playing)
            {
                _drop(seat, seat.Drawn ? DROP_MIDDLE : DROP_FIRST);
            }
            m_seats[seat.No] = null;
            if (seat.User != null)
            {
                seat.User.RoomId = 0;
                seat.User.RoomBlind = 0;
            }
            if (tell)
            {
                _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_STANDUP, new GG_PlayerStandUpRequest { userId = seat.UserId, standUpReason = seat.Chips < MinCarry ? 2 : 0 });
            }
        }

        /// <summary>A player takes the seat; the account remembers the room it sits in.</summary>
        private void _sit(Seat seat)
        {
            m_seats[seat.No] = seat;
            seat.User.RoomId = RoomId;
            seat.User.RoomBlind = Blind;
        }

        /// <summary>Bots keep at least three players at a table that has a player.</summary>
        private void _fillBots()
        {
            for (int i = 0; i < SEATS && m_seats.Count(s => s != null) < 3; i++)
            {
                if (m_seats[i] == null)
                {
                    Seat bot = new Seat { No = i, UserId = 900001 + i, Name = "Bot " + (i + 1), Chips = MinCarry * 100 };
                    m_seats[i] = bot;
                    _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_SITDOWN, new GG_PlayerSitDownRequest { userId = bot.UserId, playerName = Encoding.UTF8.GetBytes(bot.Name), seatNumber = i });
                }
            }
        }

        // ---- requests ----

        public void Handle(NetConn conn, NetPacket p)
        {
            Seat seat = _seatOf(conn);
            GG_EnumGameCmd cmd = (GG_EnumGameCmd)p.Header.cmdtype;
            switch (cmd)
            {
                case GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM:
                    m_conns.Add(conn);
                    conn.Reply(p, 0, new GG_ApplyFlushRoomResponse());
                    conn.Notify(GG_EnumGameCmd.GG_CMD_FLUSH_ROOM, _flush(seat));
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_ROOM_STATUS:
                    conn.Reply(p, 0, new GG_ApplyRoomStatusResponse { status = m_state });
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM:
                    conn.Reply(p, 0, new GG_ApplyQuitRoomResponse());
                    Quit(conn);
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_CHAT:
                    {
                        GG_ApplyChatRequest req = p.Read<GG_ApplyChatRequest>();
                        conn.Reply(p, 0, new GG_NormalResponse());
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_CHAT, new GG_PlayerChatRequest { chatUserId = (int)conn.User.Id, chatContent = req.chatContent ?? new byte[0] });
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_FACESHOW:
                    {
                        GG_ApplyFaceShowRequest req = p.Read<GG_ApplyFaceShowRequest>();
                        conn.Reply(p, 0, new GG_NormalResponse());
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_FACESHOW, new GG_PlayerFaceShowRequest { userId = (int)conn.User.Id, faceId = req.faceId });
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_USE_PROPS:
                    {
                        GG_ApplyUsePropsRequest req = p.Read<GG_ApplyUsePropsRequest>();
                        conn.Reply(p, 0, new GG_NormalResponse());
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_USE_PROPS, new GG_PlayerUsePropsRequest { applyUserId = (int)conn.User.Id, acceptUserId = req.acceptUserId, propsName = req.propsName ?? new byte[0] });
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_PRESENT_GIFT:
                    {
                        GG_ApplyPresentGiftRequest req = p.Read<GG_ApplyPresentGiftRequest>();
                        conn.Reply(p, 0, new GG_NormalResponse());
                        GG_PlayerPresentGiftRequest gift = new GG_PlayerPresentGiftRequest { presenterId = (int)conn.User.Id, giftId = req.giftId };
                        gift.acceptorId.AddRange(req.acceptorId);
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_PRESENT_GIFT, gift);
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_TRANSMIT_MESSAGE:
                    {
                        GG_ApplyTransmitMessageRequest req = p.Read<GG_ApplyTransmitMessageRequest>();
                        conn.Reply(p, 0, new GG_ApplyTransmitMessageResponse());
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_TRANSMIT_MESSAGE, new GG_PlayerTransmitMessageRequest { transmitMsgType = req.transmitMsgType, transmitJsonData = req.transmitJsonData ?? new byte[0] });
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_SEAT:
                    {
                        GG_ApplySeatRequest req = p.Read<GG_ApplySeatRequest>();
                        int no = req.seatNumber;
                        bool ok = seat == null && no >= 0 && no < SEATS && (m_seats[no] == null || m_seats[no].IsBot && !m_seats[no].InRound) && conn.User.Chips >= MinCarry;
                        conn.Reply(p, ok ? 0 : 1, new GG_ApplySeatResponse());
                        if (ok)
                        {
                            if (m_seats[no] != null)
                            {
                                _removeSeat(m_seats[no], true);
                            }
                            Seat s = new Seat { No = no, UserId = (int)conn.User.Id, Name = conn.User.Name, Chips = conn.User.Chips, User = conn.User, Conn = conn };
                            _sit(s);
                            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_SITDOWN, new GG_PlayerSitDownRequest { userId = s.UserId, playerName = Encoding.UTF8.GetBytes(s.Name ?? ""), seatNumber = no });
                        }
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_STANDUP:
                    conn.Reply(p, seat != null ? 0 : 1, new GG_ApplyStandupResponse());
                    if (seat != null)
                    {
                        _removeSeat(seat, true);
                    }
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_CLOSE_ACCOUNT_BOX:
                    conn.Reply(p, 0, new GG_ApplyCloseAccountBoxResponse());
                    _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_CLOSE_ACCOUNT_BOX, new GG_PlayerCloseAccountBoxRequest { userId = (int)conn.User.Id });
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF:
                    conn.Reply(p, seat != null ? 0 : 1, new GG_ApplyTrusteeOffResponse());
                    if (seat != null && seat.Trustee)
                    {
                        seat.Trustee = false;
                        _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_OFF, new GG_PlayerTrusteeOffRequest { userId = seat.UserId });
                        if (seat == m_active)
                        {
                            m_deadline = DateTime.UtcNow.AddSeconds(m_state == WAIT_DRAW ? DRAW_SEC : POST_SEC);
                        }
                    }
                    return;
                case GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD:
                    {
                        GG_ApplyDigCardRequest req = p.Read<GG_ApplyDigCardRequest>();
                        bool ok = seat != null && seat == m_active && m_state == WAIT_DRAW && (req.digType == 0 || _poolCanDig);
                        conn.Reply(p, ok ? 0 : 1, new GG_ApplyDigCardResponse());
                        if (ok)
                        {
                            _draw(seat, req.digType > 0);
                        }
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD:
                    {
                        GG_ApplyPostCardRequest req = p.Read<GG_ApplyPostCardRequest>();
                        bool ok = seat != null && seat == m_active && m_state == WAIT_POST && _indexOf(seat.Hand, req.card) >= 0;
                        GG_ApplyPostCardResponse reply = new GG_ApplyPostCardResponse();
                        if (!ok && seat != null)
                        {
                            // On failure the client puts back the hand and pile the server has.
                            reply.handCards.AddRange(seat.Hand);
                            reply.poolCards.AddRange(m_pool);
                        }
                        conn.Reply(p, ok ? 0 : 1, reply);
                        if (ok)
                        {
                            _post(seat, req.card);
                        }
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_DROP:
                    {
                        bool ok = seat != null && seat.InRound && !seat.Dropped && (m_state == WAIT_DRAW || m_state == WAIT_POST);
                        conn.Reply(p, ok ? 0 : 1, new GG_ApplyDropResponse());
                        if (ok)
                        {
                            _drop(seat, seat.Drawn ? DROP_MIDDLE : DROP_FIRST);
                        }
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_DECLARE:
                    {
                        GG_ApplyDeclareRequest req = p.Read<GG_ApplyDeclareRequest>();
                        bool ok = seat != null && seat == m_active && m_state == WAIT_POST && _indexOf(seat.Hand, req.declareCard) >= 0;
                        conn.Reply(p, ok ? 0 : 1, new GG_ApplyDeclareResponse());
                        if (ok)
                        {
                            _declare(seat, req.declareCard, req.cardGroup);
                        }
                        return;
                    }
                case GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE:
                    {
                        GG_ApplyLoseDeclareRequest req = p.Read<GG_ApplyLoseDeclareRequest>();
                        bool ok = seat != null && m_state == DECLARING && seat.InRound && !seat.Dropped && !seat.Declared && !seat.LoseDeclared;
                        conn.Reply(p, ok ? 0 : 1, new GG_ApplyLoseDeclareResponse());
                        if (ok)
                        {
                            _loseDeclare(seat, req.cardGroup);
                        }
                        return;
                    }
                default:
                    conn.Reply(p, 0, new GG_NormalResponse());
                    return;
            }
        }

        // ---- the clock ----

        public void Tick(DateTime now)
        {
            if (m_seats.Any(s => s != null && s.Conn != null))
            {
                m_lastHuman = now;
            }
            else if ((now - m_lastHuman).TotalSeconds > AWAY_SEC)
            {
                // Nobody has been at the table for a while: it goes away with its bots.
                m_server.Remove(this);
                return;
            }
            switch (m_state)
            {
                case UNREADY:
                    if (m_conns.Count > 0 && m_seats.Count(s => s != null && s.Chips >= MinCarry) >= 2)
                    {
                        m_state = READY;
                        m_deadline = now.AddSeconds(WAIT_SEC);
                        _broadcast(GG_EnumGameCmd.GG_CMD_NOTIFY_WAIT_GAME, new GG_NotifyWaitGameRequest { flag = 1, seconds = WAIT_SEC });
                    }
                    break;
                case READY:
                    if (now >= m_deadline)
                    {
                        _deal(now);
                    }
                    break;
                case DEALING:
                    if (now >= m_deadline)
                    {
                        _activate(_next(m_seats[m_dealer] ?? m_round[0]), now);
                    }
                    break;
                case WAIT_DRAW:
                case WAIT_POST:
                    {
                        if (m_seats.Any(x => x != null && x.Conn != null) && !m_round.Any(x => !x.Dropped && x.Conn != null))
                        {
                            // Players wait at the table but none of the round's is left at it: the bots do not play it out.
                            _gameOver(_lowest());
                            break;
                        }
                        Seat s = m_active;
                        bool auto = s.IsBot || s.Trustee;
                        if (!auto && now >= m_deadline)
                        {
                            s.Trustee = true;
                            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_TRUSTEE_ON, new GG_PlayerTrusteeOnRequest { userId = s.UserId });
                            auto = true;
                        }
                        if (auto && now >= m_actAt)
                        {
                            if (m_state == WAIT_DRAW)
                            {
                                _draw(s, false);
                            }
                            else
                            {
                                // A bot throws its highest card; a player played for throws what was drawn.
                                _post(s, s.IsBot ? _highest(s.Hand) : s.Hand[s.Hand.Count - 1]);
                            }
                        }
                        break;
                    }
                case DECLARING:
                    if (now >= m_deadline)
                    {
                        foreach (Seat s in m_round.Where(s => !s.Dropped && !s.Declared && !s.LoseDeclared).ToList())
                        {
                            _loseDeclare(s, null);
                        }
                    }
                    break;
                case BALANCING:
                    if (now >= m_deadline)
                    {
                        _endRound();
                    }
                    break;
            }
        }

        // ---- the round ----

        private void _deal(DateTime now)
        {
            m_round.Clear();
            m_deck.Clear();
            m_pool.Clear();
            m_winner = null;
            foreach (Seat s in m_seats.Where(s => s != null))
            {
                if (s.IsBot && s.Chips < MinCarry)
                {
                    s.Chips = MinCarry * 100;
                }
                else if (!s.IsBot)
                {
                    // The account's chips as they are now (bought or given since the player sat down).
                    s.Chips = s.User.Chips;
                }
                s.Hand.Clear();
                s.Groups = null;
                s.Dropped = s.Declared = s.LoseDeclared = s.Drawn = false;
                s.Score = 0;
                s.InRound = s.Chips >= MinCarry;
                if (s.InRound)
                {
                    m_round.Add(s);
                }
            }
            if (m_round.Count < 2 || m_round.All(s => s.IsBot))
            {
                // Bots do not play a round alone: it waits for a player who can carry the stake.
                m_state = UNREADY;
                return;
            }
            for (int deck = 0; deck < 2; deck++)
            {
                for (int color = 1; color <= 4; color++)
                {
                    for (int point = 2; point <= 14; point++)
                    {
                        m_deck.Add(new GG_PokerCard { color = color, point = point });
                    }
                }
                m_deck.Add(new GG_PokerCard { color = 1, point = 15 + deck });
            }
            _shuffle(m_deck);
            int wild = m_deck.FindIndex(c => c.point < 15);
            m_wild = m_deck[wild];
            m_deck.RemoveAt(wild);

            Seat dealer = _next(m_dealer >= 0 && m_seats[m_dealer] != null ? m_seats[m_dealer] : m_round[m_round.Count - 1]);
            m_dealer = dealer.No;
            List<Seat> order = new List<Seat>();
            for (Seat s = _next(dealer); order.Count < m_round.Count; s = _next(s))
            {
                order.Add(s);
            }
            foreach (Seat s in order.Where(s => s.User != null && m_server.State.NextHands.ContainsKey(s.User.Id)))
            {
                // A hand a test asked for: its cards leave the deck first.
                foreach (GG_PokerCard c in m_server.State.NextHands[s.User.Id])
                {
                    s.Hand.Add(m_deck[_indexOf(m_deck, c)]);
                    m_deck.RemoveAt(_indexOf(m_deck, c));
                }
                m_server.State.NextHands.Remove(s.User.Id);
            }
            for (int i = 0; i < HAND; i++)
            {
                foreach (Seat s in order.Where(s => s.Hand.Count < HAND))
                {
                    s.Hand.Add(_pop(m_deck));
                }
            }
            m_pool.Add(_pop(m_deck));
            m_state = DEALING;
            m_deadline = now.AddSeconds(DEAL_SEC);
            foreach (NetConn conn in m_conns.ToList())
            {
                Seat own = _seatOf(conn);
                GG_DealCardsReqeust deal = new GG_DealCardsReqeust { dealerSeat = dealer.No, dealCardCount = HAND, jokerCard = m_wild, firstPoolCard = m_pool[0], bottomCardCount = m_deck.Count };
                deal.dealCardsOrder.AddRange(order.Select(s => s.No));
                if (own != null && own.InRound)
                {
                    deal.handCard.AddRange(own.Hand);
                }
                conn.Notify(GG_EnumGameCmd.GG_CMD_DEAL_CARDS, deal);
            }
        }

        private void _activate(Seat seat, DateTime now)
        {
            m_active = seat;
            m_server.State.TableTurn = (uint)seat.UserId;
            m_state = WAIT_DRAW;
            m_deadline = now.AddSeconds(DRAW_SEC);
            m_actAt = now.AddSeconds(BOT_SEC);
            _broadcast(GG_EnumGameCmd.GG_CMD_ACTIVE_PLAYER, new GG_ActivePlayerRequest { userId = seat.UserId, isPoolCardCanDig = _poolCanDig });
        }

        private bool _poolCanDig { get { return m_pool.Count > 0 && !_isJoker(m_pool[m_pool.Count - 1]); } }

        private void _draw(Seat seat, bool fromPool)
        {
            if (!fromPool && m_deck.Count == 0)
            {
                // The open pile except its top card goes back under the deck, shuffled.
                GG_PokerCard top = _pop(m_pool);
                m_deck.AddRange(m_pool);
                m_pool.Clear();
                m_pool.Add(top);
                _shuffle(m_deck);
                _broadcast(GG_EnumGameCmd.GG_CMD_SHUFFLE_CARD, new GG_ShuffleCardRequest { poolCardCount = m_pool.Count, bottomCardCount = m_deck.Count });
                if (m_deck.Count == 0)
                {
                    _gameOver(_lowest());
                    return;
                }
            }
            GG_PokerCard card = _pop(fromPool ? m_pool : m_deck);
            seat.Hand.Add(card);
            seat.Drawn = true;
            m_state = WAIT_POST;
            DateTime now = DateTime.UtcNow;
            m_deadline = now.AddSeconds(POST_SEC);
            m_actAt = now.AddSeconds(BOT_SEC);
            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_DIG_CARD, new GG_PlayerDigCardRequest { userId = seat.UserId, digType = fromPool ? 1 : 0, card = card });
        }

        private void _post(Seat seat, GG_PokerCard card)
        {
            seat.Hand.RemoveAt(_indexOf(seat.Hand, card));
            m_pool.Add(card);
            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_POST_CARD, new GG_PlayerPostCardRequest { userId = seat.UserId, card = card });
            _activate(_next(seat), DateTime.UtcNow);
        }

        private void _drop(Seat seat, int score)
        {
            GG_PokerCard thrown = null;
            if (seat.Hand.Count > HAND)
            {
                thrown = seat.Hand[seat.Hand.Count - 1];
                seat.Hand.RemoveAt(seat.Hand.Count - 1);
                m_pool.Add(thrown);
            }
            seat.Dropped = true;
            seat.Score = score;
            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_DROP, new GG_PlayerDropRequest { userId = seat.UserId, dropScore = score, dropChips = _loss(seat), dropCard = thrown ?? new GG_PokerCard() });
            List<Seat> alive = m_round.Where(s => !s.Dropped).ToList();
            if (alive.Count == 1)
            {
                _gameOver(alive[0]);
            }
            else if (!alive.Any(s => !s.IsBot))
            {
                // No player is left in the round: the bots do not play it out.
                _gameOver(_lowest());
            }
            else if (seat == m_active)
            {
                _activate(_next(seat), DateTime.UtcNow);
            }
        }

        private void _declare(Seat seat, GG_PokerCard card, List<PB_CardGroup> groups)
        {
            seat.Hand.RemoveAt(_indexOf(seat.Hand, card));
            m_pool.Add(card);
            int score;
            if (!_validShow(seat.Hand, groups, out score))
            {
                // A wrong show: the card is thrown and the player is out with 80 points.
                seat.Hand.Add(card);
                m_pool.RemoveAt(m_pool.Count - 1);
                _drop(seat, NetRooms.MaxScore);
                return;
            }
            seat.Declared = true;
            seat.Groups = groups;
            m_winner = seat;
            m_state = DECLARING;
            // A loser's client counts the declare time from when its screen shows the declare (after the winner's
            // animations) and then sends the loser's declare itself: the table shows the cards for them a little later.
            m_deadline = DateTime.UtcNow.AddSeconds(DECLARE_SEC + DECLARE_LATE_SEC);
            GG_PlayerDeclareRequest notice = new GG_PlayerDeclareRequest { userId = seat.UserId, declareCard = card };
            notice.cardGroup.AddRange(groups);
            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_DECLARE, notice);
            foreach (Seat s in m_round.Where(s => !s.Dropped && s != seat && (s.IsBot || s.Conn == null)).ToList())
            {
                _loseDeclare(s, null);
            }
        }

        /// <summary>A loser shows their cards (a bot or an absent player shows them ungrouped).</summary>
        private void _loseDeclare(Seat seat, List<PB_CardGroup> groups)
        {
            if (groups == null || groups.Count == 0)
            {
                groups = new List<PB_CardGroup> { _single(seat.Hand) };
            }
            int score;
            _validShow(seat.Hand, groups, out score);
            seat.LoseDeclared = true;
            seat.Groups = groups;
            seat.Score = score;
            GG_PlayerLoseDeclareRequest notice = new GG_PlayerLoseDeclareRequest { userId = seat.UserId, score = score, chips = _loss(seat) };
            notice.cardGroup.AddRange(groups);
            _broadcast(GG_EnumGameCmd.GG_CMD_PLAYER_LOSE_DECLARE, notice);
            if (m_round.All(s => s.Dropped || s.Declared || s.LoseDeclared))
            {
                _gameOver(m_winner);
            }
        }

        private void _gameOver(Seat winner)
        {
            GG_GameOverRequest over = new GG_GameOverRequest { winnerId = winner.UserId, gameoverType = 1 };
            over.winnerCardGroup.AddRange(winner.Groups ?? new List<PB_CardGroup> { _single(winner.Hand) });
            Dictionary<Seat, long> result = new Dictionary<Seat, long>();
            long won = 0;
            foreach (Seat s in m_round.Where(s => s != winner))
            {
                if (!s.Dropped && !s.LoseDeclared)
                {
                    _validShow(s.Hand, new List<PB_CardGroup> { _single(s.Hand) }, out s.Score);
                }
                long loss = _loss(s);
                result[s] = -loss;
                won += loss;
                // The client shows loseAccount as the change of the loser's chips: a loss is negative.
                GG_LoserInfo loser = new GG_LoserInfo { userId = s.UserId, loseAccount = -loss, score = s.Score, isDrop = s.Dropped ? 1 : 0, cardScore = _cardScore(s.Hand) };
                loser.cardGroup.AddRange(s.Groups ?? new List<PB_CardGroup> { _single(s.Hand) });
                over.loserInfo.Add(loser);
            }
            result[winner] = won;
            over.winAccount = won;
            foreach (Seat s in m_round)
            {
                s.Chips += result[s];
                if (s.User != null)
                {
                    // Added to the account, which may have changed meanwhile (a purchase).
                    m_server.Settle(s.User, result[s]);
                    s.Chips = s.User.Chips;
                }
                over.playerChips.Add(new GG_PlayerChips { userId = s.UserId, currentChips = s.Chips });
            }
            m_active = null;
            m_server.State.TableTurn = 0;
            m_state = BALANCING;
            m_deadline = DateTime.UtcNow.AddSeconds(SCORE_SEC);
            _broadcast(GG_EnumGameCmd.GG_CMD_GAME_OVER, over);
        }

        private void _endRound()
        {
            m_state = UNREADY;
            foreach (Seat s in m_seats.Where(s => s != null).ToList())
            {
                s.InRound = s.Trustee = false;
                s.Hand.Clear();
                if (!s.IsBot && (s.Chips < MinCarry || s.Conn == null))
                {
                    // Out of chips (or gone): the player stands up; reason 2 tells the client it is the chips.
                    _removeSeat(s, true);
                }
            }
            if (HumanCount > 0)
            {
                _fillBots();
            }
        }

        // ---- room state for one player ----

        private GG_FlushRoomRequest _flush(Seat own)
        {
            DateTime now = DateTime.UtcNow;
            GG_FlushRoomRequest f = new GG_FlushRoomRequest
            {
                smallBlind = Blind,
                minCarry = MinCarry,
                gameStatus = m_state,
                maxPlaying = SEATS,
                roomType = 1,
                deskType = 0,
                bottomCardCount = m_deck.Count,
                jokerCard = m_wild ?? new GG_PokerCard(),
                currentActiveSeat = m_active != null && (m_state == WAIT_DRAW || m_state == WAIT_POST) ? m_active.No : -1,
                dealerIndex = Math.Max(m_dealer, 0),
                timeLeft = Math.Max(0, (int)(m_deadline - now).TotalSeconds),
                applyDeclareSeatnum = m_winner != null ? m_winner.No : -1,
                active1Sec = DRAW_SEC,
                active2Sec = POST_SEC,
                distributSec = SCORE_SEC,
                declareSec = DECLARE_SEC,
                waitGameSec = WAIT_SEC,
                dropScore1 = DROP_FIRST,
                dropScore2 = DROP_MIDDLE,
                isPoolCardCanDig = _poolCanDig,
            };
            foreach (Seat s in m_seats.Where(s => s != null))
            {
                int status = !s.InRound ? (_playing ? ST_WAIT_NEXT : ST_UNREADY) : s.Dropped ? ST_DROP : s.Declared || s.LoseDeclared ? ST_DECLARE : ST_PLAYING;
                f.player.Add(new GG_PlayerInfo
                {
                    id = s.UserId,
                    name = Encoding.UTF8.GetBytes(s.Name ?? ""),
                    totalChips = s.Chips,
                    status = status | (s.Trustee ? ST_TRUSTEE : 0),
                    seatNumber = s.No,
                    score = s.Dropped ? s.Score : s.Drawn ? DROP_MIDDLE : DROP_FIRST,
                    handCardCount = s.Hand.Count,
                });
            }
            if (_playing || m_state == BALANCING)
            {
                f.cardPool.AddRange(m_pool);
                foreach (Seat s in m_round)
                {
                    f.ingamePlayer.Add(new PB_IngamePlayer { userId = s.UserId, seatNum = s.No });
                }
                if (own != null && own.InRound)
                {
                    f.handCard.AddRange(own.Hand);
                }
            }
            return f;
        }

        // ---- cards and rules ----

        private Seat _next(Seat after)
        {
            for (int i = 1; i <= SEATS; i++)
            {
                Seat s = m_seats[(after.No + i) % SEATS];
                if (s != null && s.InRound && !s.Dropped && m_round.Contains(s))
                {
                    return s;
                }
            }
            return after;
        }

        /// <summary>The player left in the round with the fewest points in hand.</summary>
        private Seat _lowest()
        {
            return m_round.Where(s => !s.Dropped).OrderBy(s => _cardScore(s.Hand)).First();
        }

        private long _loss(Seat s)
        {
            return Math.Max(0, Math.Min(s.Score * Blind, s.Chips));
        }

        private bool _isJoker(GG_PokerCard c)
        {
            return GG_Combination.is_joker(new Poker(c), JokerPoint);
        }

        private int _cardScore(List<GG_PokerCard> cards)
        {
            return GG_Combination.caculate_card_score(cards.Select(c => new Poker(c)).ToList(), JokerPoint);
        }

        private GG_PokerCard _highest(List<GG_PokerCard> hand)
        {
            GG_PokerCard best = hand[0];
            int bestScore = -1;
            foreach (GG_PokerCard c in hand)
            {
                int score = _isJoker(c) ? -1 : new Poker(c).get_score(JokerPoint);
                if (score > bestScore)
                {
                    best = c;
                    bestScore = score;
                }
            }
            return best;
        }

        private static PB_CardGroup _single(List<GG_PokerCard> cards)
        {
            PB_CardGroup group = new PB_CardGroup { type = 0 };
            group.cards.AddRange(cards);
            return group;
        }

        /// <summary>
        /// True when the groups hold exactly the hand, each group is a set or a sequence, and
        /// there are two sequences, one pure. score is what the hand costs as shown: the
        /// unmatched cards when the two sequences are there, else every card, at most 80.
        /// </summary>
        private bool _validShow(List<GG_PokerCard> hand, List<PB_CardGroup> groups, out int score)
        {
            List<GG_PokerCard> shown = groups.SelectMany(g => g.cards).ToList();
            bool same = shown.Count == hand.Count && hand.All(c => shown.Count(x => _same(x, c)) == hand.Count(x => _same(x, c)));
            int sequences = 0, pure = 0, unmatched = 0;
            bool allMatched = true;
            foreach (PB_CardGroup g in groups)
            {
                List<Poker> cards = g.cards.Select(c => new Poker(c)).ToList();
                if (cards.Count >= 3 && GG_Combination.IsUnorderedCardsPureStraight(cards))
                {
                    sequences++;
                    pure++;
                }
                else if (cards.Count >= 3 && GG_Combination.IsUnorderedCardsStraight(cards, JokerPoint))
                {
                    sequences++;
                }
                else if (!GG_Combination.is_cards_three_of_kind(cards, JokerPoint))
                {
                    allMatched = false;
                    unmatched += GG_Combination.caculate_card_score(cards, JokerPoint);
                }
            }
            bool lives = pure >= 1 && sequences >= 2;
            score = Math.Min(NetRooms.MaxScore, same && lives ? unmatched : _cardScore(hand));
            return same && lives && allMatched;
        }

        private static bool _same(GG_PokerCard a, GG_PokerCard b)
        {
            return a != null && b != null && a.point == b.point && a.color == b.color;
        }

        private static int _indexOf(List<GG_PokerCard> cards, GG_PokerCard card)
        {
            return cards.FindIndex(c => _same(c, card));
        }

        private static GG_PokerCard _pop(List<GG_PokerCard> cards)
        {
            GG_PokerCard c = cards[cards.Count - 1];
            cards.RemoveAt(cards.Count - 1);
            return c;
        }

        private void _shuffle(List<GG_PokerCard> cards)
        {
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = m_random.Next(i + 1);
                GG_PokerCard t = cards[i];
                cards[i] = cards[j];
                cards[j] = t;
            }
        }

        private void _broadcast(GG_EnumGameCmd cmd, ProtoBuf.IExtensible msg)
        {
            foreach (NetConn conn in m_conns.ToList())
            {
                conn.Notify(cmd, msg);
            }
        }
    }
}
