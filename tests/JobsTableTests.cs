using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Gaple.Table;
using GG_GameCmd;
using GG_GameMsg;
using GG_HallCmd;
using GG_MsgType;
using ObdaVel.Main;
using ObdaVel.Network;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Public;
using ObdaVel.Server;
using ObdaVel.Table.Rummy;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// Jobs 10–24: from the Lobby to a Rummy table of the server stand-in (bots fill the seats) and back,
    /// playing as the user does: the room list, the deck and the pile, the hand, the table's buttons and dialogs.
    /// </summary>
    [Collection("game")]
    public class JobsTableTests
    {
        private const string RoomList = "LobbyRoot/Layer_Root/Layer_Dynamic/Room_List(Clone)";
        private const string Table = "TableRoot/Layer_Root/Rummy_Layer_Root/Rummy_Panel";
        private const string Buttons = Table + "/ButtonControl";
        private const string Dialogs = "TableRoot/Layer_Root/Layer_Dynamic";
        private readonly Game m_game;

        public JobsTableTests(Game game)
        {
            m_game = game;
            // A test that failed at the table leaves it: the next one starts in the Lobby all the same.
            if (Host.Find("TableRoot") != null)
            {
                BackToLobby();
            }
            // Other jobs' tests leave the shared player poor (bankrupt); the table's jobs need a stake's carry.
            Server.User user = Server.FindById(Me);
            bool poor;
            lock (NetServer.Gate)
            {
                poor = user.Chips < ServerState.StartChips;
                if (poor)
                {
                    Server.AddChips(user, ServerState.StartChips - user.Chips, "test top-up");
                }
            }
            if (poor)
            {
                Assert.True(Frames.Until(() => GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips == (ulong)ServerState.StartChips), "the chips never reached the client");
            }
        }

        private ServerState Server { get { return m_game.Server; } }

        private uint Me { get { return GlobalUserBaseInfo.GetInstance().GetUserInfo().userID; } }

        private static ITableState State { get { return Game.Model<ITableState>("TableRoot"); } }

        private static ITableCardModel Cards { get { return Game.Model<ITableCardModel>("TableRoot"); } }

        private static bool Shown(string path)
        {
            GameObject go = Host.Find(path);
            return go != null && go.activeInHierarchy;
        }

        private static string TextOf(string path)
        {
            return Host.Find(path).GetComponents<Text>().First().text;
        }

        /// <summary>The first active object of that name anywhere (dialogs sit in pools or layers).</summary>
        private static GameObject Named(string name)
        {
            Func<Transform, GameObject> find = null;
            find = t =>
            {
                if (!t.gameObject.activeSelf) return null;
                if (t.name == name) return t.gameObject;
                for (int i = 0; i < t.childCount; i++)
                {
                    GameObject hit = find(t.GetChild(i));
                    if (hit != null) return hit;
                }
                return null;
            };
            return EngineLoop.RootObjects.Select(g => find(g.transform)).FirstOrDefault(g => g != null);
        }

        private void ClickNamed(string name, string child = null)
        {
            if (!Frames.Until(() => Named(name) != null))
            {
                System.IO.StringWriter tree = new System.IO.StringWriter();
                Host.Command("tree", tree);
                Assert.True(false, name + " never showed\n" + tree);
            }
            // A dialog's view gets its injections when it starts, a frame after it shows.
            Frames.Run(3);
            GameObject go = Named(name);
            Assert.True(PointerInput.Click(child == null ? go : go.transform.Find(child).gameObject), "the click on " + name + "/" + child + " reached no handler");
        }

        /// <summary>Job 11's way in: the room list, then a stake of the first tab (the first); seated once the room is flushed.</summary>
        private void EnterTable(int stake = 0)
        {
            m_game.Click(Game.LobbyPanel + "/goLobby");
            // The list's view gets its injections when it starts, a frame after it shows.
            Assert.True(Frames.Until(() => Host.Find(RoomList) != null));
            Frames.Run(3);
            ChooseStake(0, stake);
            WaitSeated();
        }

        /// <summary>The room list's tab, then a stake on it (its entry in the tab's content, beside its texts).</summary>
        private void ChooseStake(int tab, int stake)
        {
            string name = new[] { "One", "Two", "Three" }[tab];
            m_game.Click(RoomList + "/goTab" + name);
            m_game.Click(RoomList + "/m_arrTabBtnContent[" + tab + "]/Room" + (stake + 1) + "/goTab" + name + "Childs[" + stake + "]");
        }

        private void WaitSeated()
        {
            Assert.True(Frames.Until(() => Host.Find(Table) != null && Host.Find("TableRoot/Layer_Root/Rummy_Object_Pool(Clone)") != null && Host.Find("LobbyRoot") == null
                && State.MyselfSittingState == SittingStateType.Sitting && Game.Model<ISceneStatus>("MainRoot").SceneSwitchComplete.bLoadCompleted, 30), "never seated at the table");
            // The panel's views start (and get their injections) on the next frames.
            Frames.Run(10);
        }

        /// <summary>Waits for a round in which it is this player's turn to draw.</summary>
        private void WaitMyTurn()
        {
            Assert.True(Frames.Until(() => Server.TableTurn == Me && State.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD, 60), "my turn never came" + Seen());
        }

        /// <summary>What the table looked like, for a failure's message.</summary>
        private string Seen()
        {
            System.IO.StringWriter tree = new System.IO.StringWriter();
            Host.Command("tree", tree);
            return string.Format("\nround {0}, playing {1}, hand {2}, turn {3}, chips {4}\n{5}", State.RoundState, State.IsMyselfPlaying, Cards.GetHandcards().Count,
                Server.TableTurn, Server.FindById(Me).Chips, string.Join("\n", tree.ToString().Split('\n').Where(l => !l.StartsWith("        "))));
        }

        private List<GameObject> HandCards()
        {
            List<GameObject> cards = new List<GameObject>();
            Action<Transform> walk = null;
            walk = t =>
            {
                if (!t.gameObject.activeSelf) return;
                if (t.GetComponents<PokerScripts>().Any()) cards.Add(t.gameObject);
                for (int i = 0; i < t.childCount; i++) walk(t.GetChild(i));
            };
            walk(Host.Find(Table + "/HandPoker").transform);
            return cards;
        }

        private int Heard(GG_EnumGameCmd cmd)
        {
            return Server.HeardCount(Me, cmd);
        }

        /// <summary>The chips a row of the final report shows won or lost (by seat position).</summary>
        private static string Gain(int position)
        {
            return Named("FinalReport(Clone)").transform.Find("goPlayers[" + position + "]/textChips").GetComponent<Text>().text ?? "";
        }

        /// <summary>Another account, on a connection of its own, sits at that room until a round is dealt, then goes (closes it).</summary>
        private void OtherPlayerLeavesARound(int roomId)
        {
            User other = Server.Login(1, "other-player", "Other", ServerState.StartChips);
            using (TcpClient tcp = SeatAnotherPlayer(other, roomId))
            {
                tcp.ReceiveTimeout = 20000;
                NetConn conn = new NetConn(tcp);
                conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM, (int)GG_EnumMsgType.GG_ASYN_REQUEST, 0, 3, new GG_ApplyFlushRoomRequest());
                for (NetPacket p = conn.ReadPacket(); p.Header.cmdtype != (int)GG_EnumGameCmd.GG_CMD_DEAL_CARDS; p = conn.ReadPacket())
                {
                }
            }
        }

        /// <summary>Another player's phone at the table: on its first turn it draws and declares the hand it was dealt (four sequences, the last of four).</summary>
        private static void DeclaresOnItsFirstTurn(TcpClient phone, User other, List<GG_PokerCard> hand)
        {
            phone.ReceiveTimeout = 60000;
            NetConn conn = new NetConn(phone);
            int request = (int)GG_EnumMsgType.GG_ASYN_REQUEST;
            conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM, request, 0, 3, new GG_ApplyFlushRoomRequest());
            for (NetPacket p = conn.ReadPacket(); p.Header.cmdtype != (int)GG_EnumGameCmd.GG_CMD_PLAYER_DECLARE; p = conn.ReadPacket())
            {
                if (p.Header.cmdtype == (int)GG_EnumGameCmd.GG_CMD_ACTIVE_PLAYER && p.Read<GG_ActivePlayerRequest>().userId == other.Id)
                {
                    conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD, request, 0, 4, new GG_ApplyDigCardRequest());
                }
                else if (p.Header.cmdtype == (int)GG_EnumGameCmd.GG_CMD_PLAYER_DIG_CARD && p.Read<GG_PlayerDigCardRequest>().userId == other.Id)
                {
                    GG_ApplyDeclareRequest declare = new GG_ApplyDeclareRequest { declareCard = p.Read<GG_PlayerDigCardRequest>().card };
                    for (int i = 0; i < 12; i += 3)
                    {
                        PB_CardGroup group = new PB_CardGroup();
                        group.cards.AddRange(hand.Skip(i).Take(i == 9 ? 4 : 3));
                        declare.cardGroup.Add(group);
                    }
                    conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_DECLARE, request, 0, 5, declare);
                }
            }
        }

        /// <summary>Draws from the deck on this player's turn; the hand then holds 14 cards.</summary>
        private void DrawFromDeck()
        {
            WaitMyTurn();
            Assert.Equal(13, Cards.GetHandcards().Count);
            m_game.Click(Table + "/PokerPool/btnPokerHeap");
            Assert.True(Frames.Until(() => Cards.GetHandcards().Count == 14 && State.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD), "the drawn card never came");
            Frames.Run(5);
        }

        /// <summary>Waits until this player is in a dealt round.</summary>
        private void WaitInRound()
        {
            Assert.True(Frames.Until(() => State.IsMyselfPlaying && Cards.GetHandcards().Count >= 13 && Shown(Buttons + "/btnDrop")
                && (State.RoundState == RoundStateType.WAITING_PLAYER_DRAW_CARD || State.RoundState == RoundStateType.WAITING_PLAYER_POST_CARD), 60), "no round with this player" + Seen());
            Wait(1);
        }

        /// <summary>Lets the loop run that much real time (tweens and the table's timers run on it).</summary>
        private static void Wait(double seconds)
        {
            Frames.Until(() => false, seconds);
        }

        /// <summary>Job 21's way out: the menu's quit (confirming the drop when a round runs), back to the Lobby with Main alive.</summary>
        private void BackToLobby()
        {
            m_game.Click(Buttons + "/btnMenu");
            ClickNamed("MenuList(Clone)", "goList[0]");
            Frames.Until(() => Named("CommonPopUp(Clone)") != null || Host.Find("TableRoot") == null);
            if (Named("CommonPopUp(Clone)") != null)
            {
                ClickNamed("CommonPopUp(Clone)", "Btns/btnleft");
            }
            Assert.True(Frames.Until(() => Host.Find(Game.LobbyPanel) != null && Host.Find("TableRoot") == null
                && Game.Model<ISceneStatus>("MainRoot").SceneSwitchComplete.bLoadCompleted, 20), "the Lobby never came back");
            Assert.NotNull(Host.Find("MainRoot"));
        }

        /// <summary>
        /// Job 10: Play Now matches a table (the hall's auto match) and seats the player. A new guest goes to the tutorial
        /// first (job 33, whose test is elsewhere); here the player is one who has had it.
        /// </summary>
        [Fact]
        public void PlayNowMatchesATable()
        {
            bool guide = Game.Model<IMainEnviromentModel>("MainRoot").HasRummyGuidance;
            Game.Model<IMainEnviromentModel>("MainRoot").HasRummyGuidance = false;
            int matches = Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM);
            m_game.Click(Game.LobbyPanel + "/goPlayNow");
            WaitSeated();
            Assert.Equal(matches + 1, Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_AUTO_MATCH_ROOM));
            // The highest stake whose minimum carry the chips bring.
            Assert.Equal(Server.FindById(Me).RoomBlind, Game.Model<ITableModel>("TableRoot").GetRoomInfo().Blind);
            Assert.True(Server.FindById(Me).Chips >= Server.FindById(Me).RoomBlind * 80);
            BackToLobby();
            // The tutorial's own test (job 33) may come later and finds the player as the server left them.
            Game.Model<IMainEnviromentModel>("MainRoot").HasRummyGuidance = guide;
        }

        /// <summary>
        /// Job 12 and 21: entering a table: token login, enter room, room refresh; the panel, its pools and this player's seat.
        /// The menu's quit leaves the room on the server and goes back to the Lobby.
        /// </summary>
        [Fact]
        public void EnterTableAndQuitBackToTheLobby()
        {
            int[] before = { Heard(GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR), Heard(GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM), Heard(GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM) };
            EnterTable();
            Assert.Equal(before[0] + 1, Heard(GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR));
            Assert.Equal(before[1] + 1, Heard(GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM));
            Assert.True(Heard(GG_EnumGameCmd.GG_CMD_APPLY_FLUSHROOM) > before[2]);
            Assert.NotNull(Host.Find("TableRoot/Layer_Root/Rummy_Object_Pool(Clone)/RummyPoolManager"));
            Assert.Equal(Server.FindById(Me).RoomId, Game.Model<ITableModel>("TableRoot").GetRoomInfo().Id);
            Assert.Equal(0, Game.Model<ITableModel>("TableRoot").GetPosIdByUserId((int)Me));
            // The seat shows the name, shortened with dots when long.
            string shown = TextOf(Table + "/PlayerInfo/tfPlayer[0]/SeatPlayer_0/Seat/textName");
            Assert.NotEmpty(shown);
            Assert.StartsWith(shown.TrimEnd('.'), Server.FindById(Me).Name);
            Assert.Equal("Bot", TextOf(Table + "/PlayerInfo/tfPlayer[1]/SeatPlayer_1/Seat/textName").Substring(0, 3));
            int quits = Heard(GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM);
            BackToLobby();
            Assert.Equal(quits + 1, Heard(GG_EnumGameCmd.GG_CMD_APPLY_QUIT_ROOM));
            Assert.Equal(0, Server.FindById(Me).RoomId);
        }

        /// <summary>Job 13 (and 16's refusal): a draw from the deck on this player's turn; a hand that does not show right offers no declare.</summary>
        [Fact]
        public void DrawTakesTheDecksTopCard()
        {
            EnterTable();
            int draws = Heard(GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD);
            Func<int> left = () => int.Parse(TextOf(Table + "/PokerPool/textLeftPokerNum"));
            WaitMyTurn();
            int before = left();
            DrawFromDeck();
            Assert.Equal(draws + 1, Heard(GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD));
            Assert.True(Frames.Until(() => left() == before - 1), "the deck count never went down");
            Assert.False(Shown(Buttons + "/goDeclare"));
            BackToLobby();
        }

        /// <summary>Job 14: after the draw, one card chosen and the Discard button: the card goes onto the open pile.</summary>
        [Fact]
        public void DiscardPutsTheChosenCardOnThePile()
        {
            EnterTable();
            DrawFromDeck();
            int posts = Heard(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD);
            GameObject card = HandCards().First();
            Poker chosen = card.GetComponents<PokerScripts>().First().m_poker;
            int copies = Cards.GetHandcards().Count(p => p.m_point == chosen.m_point && p.m_color == chosen.m_color);
            Assert.True(PointerInput.Click(card));
            Assert.True(Frames.Until(() => Shown(Buttons + "/goDiscardBtn")), "the Discard button never showed");
            m_game.Click(Buttons + "/goDiscardBtn");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD) == posts + 1 && Cards.GetHandcards().Count == 13), "the discard never went");
            Assert.Equal(copies - 1, Cards.GetHandcards().Count(p => p.m_point == chosen.m_point && p.m_color == chosen.m_color));
            BackToLobby();
        }

        /// <summary>Job 15: sorting and grouping are the hand's own business: the groups change, nothing is sent.</summary>
        [Fact]
        public void SortAndGroupRearrangeTheHandLocally()
        {
            EnterTable();
            WaitInRound();
            int sent = Heard(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD) + Heard(GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD);
            m_game.Click(Buttons + "/btnCollating");
            Wait(1.5);
            List<GameObject> hand = HandCards();
            Poker[] picked = { hand[0].GetComponents<PokerScripts>().First().m_poker, hand[hand.Count - 1].GetComponents<PokerScripts>().First().m_poker };
            Assert.True(PointerInput.Click(hand[0]));
            Wait(0.3);
            Assert.True(PointerInput.Click(hand[hand.Count - 1]));
            Assert.True(Frames.Until(() => Shown(Buttons + "/goGroupBtn")), "the Group button never showed");
            m_game.Click(Buttons + "/goGroupBtn");
            Assert.True(Frames.Until(() => Cards.GetHandcardComb().ModelGroups.Any(g => g.Cards.Count == 2 && picked.All(c => g.Cards.Any(x => x.isEqual(c))))), "no group of the two cards");
            Assert.Equal(13, Cards.GetHandcards().Count);
            Assert.Equal(sent, Heard(GG_EnumGameCmd.GG_CMD_APPLY_POST_CARD) + Heard(GG_EnumGameCmd.GG_CMD_APPLY_DIG_CARD));
            BackToLobby();
        }

        /// <summary>
        /// Job 16 and 22: a hand that shows right (four pure sequences) and any drawn card: Declare wins the round;
        /// the final report shows, the winner is paid. In the next round another player declares on their first turn (before
        /// this player's): this player, losing, is offered Declare for the declare time and sends it when they tap it;
        /// the final report's Quit button goes back to the Lobby.
        /// </summary>
        [Fact]
        public void DeclareWithAValidShowWinsTheRound()
        {
            Func<int, int, GG_PokerCard> c = (color, point) => new GG_PokerCard { color = color, point = point };
            List<GG_PokerCard> show = new List<GG_PokerCard> { c(1, 2), c(1, 3), c(1, 4), c(2, 5), c(2, 6), c(2, 7), c(3, 9), c(3, 10), c(3, 11), c(4, 10), c(4, 11), c(4, 12), c(4, 13) };
            Server.NextHands[Me] = show;
            EnterTable(2);
            long chips = Server.FindById(Me).Chips;
            DrawFromDeck();
            Assert.True(Frames.Until(() => Shown(Buttons + "/goDeclare")), "Declare was never offered");
            m_game.Click(Buttons + "/goDeclare");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_DECLARE) > 0 && Named("FinalReport(Clone)") != null, 30), "no final report after the declare");
            Assert.True(Server.FindById(Me).Chips > chips);
            // The winner's row (this player's seat) shows the gain with a plus, the losers' their loss with a minus.
            Assert.True(Frames.Until(() => Gain(0).StartsWith("+") && Gain(1).StartsWith("-") && Gain(2).StartsWith("-")), "the report's signs: " + Gain(0) + " " + Gain(1) + " " + Gain(2));
            User other = Server.Login(1, "declare-" + Guid.NewGuid(), "Winner", ServerState.StartChips);
            Server.NextHands[other.Id] = show;
            int loses = Heard(GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE);
            using (TcpClient phone = SeatAnotherPlayer(other))
            {
                Task declared = Task.Run(() => DeclaresOnItsFirstTurn(phone, other, show));
                ClickNamed("FinalReport(Clone)", "btnNextGame");
                Assert.True(Frames.Until(() => declared.IsCompleted && Shown(Buttons + "/goDeclare"), 60), "Declare was never offered to the loser" + Seen());
                // Three seconds of the declare time (frames), and nothing sent yet.
                Frames.Run(90);
                Assert.Equal(loses, Heard(GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE));
                m_game.Click(Buttons + "/goDeclare");
                Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_LOSE_DECLARE) == loses + 1 && Named("FinalReport(Clone)") != null, 30), "the loser's declare never went");
            }
            ClickNamed("FinalReport(Clone)", "btnQuitRoom");
            Assert.True(Frames.Until(() => Host.Find(Game.LobbyPanel) != null && Host.Find("TableRoot") == null, 20), "the final report's Quit never reached the Lobby");
        }

        /// <summary>
        /// Job 17 and 20: Drop (confirmed) costs the first-drop score times the blind; then the same button changes the table,
        /// to the stake's next one, where another player left a round in play.
        /// </summary>
        [Fact]
        public void DropCostsTwentyPointsAndThenTheTableChanges()
        {
            EnterTable();
            int room = Server.FindById(Me).RoomId;
            Task other = Task.Run(() => OtherPlayerLeavesARound(room + 1));
            WaitInRound();
            long chips = Server.FindById(Me).Chips;
            m_game.Click(Buttons + "/btnDrop");
            ClickNamed("CommonPopUp(Clone)", "Btns/btnleft");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_DROP) > 0 && Server.FindById(Me).Chips < chips, 20), "the drop was never booked");
            Assert.Equal(chips - 20 * Server.FindById(Me).RoomBlind, Server.FindById(Me).Chips);
            Assert.True(Frames.Until(() => Shown(Buttons + "/btnDrop") && !State.IsMyselfPlaying));
            // Only bots were left in the round: it ends, and the report shows this player's drop as a loss.
            Assert.True(Frames.Until(() => Named("FinalReport(Clone)") != null && Gain(0) != ""), "no final report after the drop");
            Assert.Equal("-" + FormatUtility.GetFormatOmitChipsNum((ulong)(20 * Server.FindById(Me).RoomBlind), true, 2), Gain(0));
            // The seat showed the loss under its drop mask, which took it away when the round was over.
            Func<Text> loss = () => Host.Find(Table + "/PlayerInfo/tfPlayer[0]/SeatPlayer_0/Seat").GetComponent<SeatView>().goTextDropChips;
            Assert.StartsWith("-", loss().text);
            Assert.True(Frames.Until(() => !loss().gameObject.activeInHierarchy), "the loss stayed on the seat");
            ClickNamed("FinalReport(Clone)", "btnNextGame");
            Assert.True(other.Wait(TimeSpan.FromSeconds(30)), "the other player's round was never dealt");
            int changes = Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM);
            m_game.Click(Buttons + "/btnDrop");
            Assert.True(Frames.Until(() => Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_CHANGE_MATCH_ROOM) == changes + 1), "no change of table was asked");
            WaitSeated();
            Assert.True(Frames.Until(() => Server.FindById(Me).RoomId == room + 1));
            // The table the change found has a round whose only player left: it still comes to a round dealt to this player.
            WaitInRound();
            BackToLobby();
        }

        /// <summary>
        /// Job 18: the chat panel sends an emoticon, a typed line and a quick phrase from its tab; the history tab lists the
        /// lines said at the table, this player's and another player's; a tap beside the panel closes it.
        /// </summary>
        [Fact]
        public void ChatSendsATextAndAnEmoticon()
        {
            EnterTable();
            int chats = Heard(GG_EnumGameCmd.GG_CMD_APPLY_CHAT), faces = Heard(GG_EnumGameCmd.GG_CMD_APPLY_FACESHOW);
            m_game.Click(Buttons + "/btnChat");
            ClickNamed("Communication(Clone)", "m_emotionLayer/m_arrEmotions[1]");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_FACESHOW) == faces + 1), "the emoticon never went");
            // Sending an emoticon closes the panel; it opens again for the line.
            Assert.True(Frames.Until(() => Named("Communication(Clone)") == null, 5));
            m_game.Click(Buttons + "/btnChat");
            Assert.True(Frames.Until(() => Named("Communication(Clone)") != null));
            Frames.Run(3);
            Named("Communication(Clone)").transform.Find("m_editLayer").GetComponent<InputField>().text = "well played";
            ClickNamed("Communication(Clone)", "m_sendBtn");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_CHAT) == chats + 1), "the chat line never went");
            // The table's echo of the line lands in the chat history as this player's.
            IChatModel history = Game.Model<IChatModel>("TableRoot");
            Assert.True(Frames.Until(() => Enumerable.Range(0, history.GetHistoryCount()).Any(i => history.GetHistoryData(i).m_content == "well played" && history.GetHistoryData(i).m_bIsMyself)), "the line never came back");
            Assert.True(Frames.Until(() => Named("Communication(Clone)") == null, 5), "the chat panel stayed open");
            m_game.Click(Buttons + "/btnChat");
            ClickNamed("Communication(Clone)", "m_arrBtns[1]");
            Assert.False(Shown(Dialogs + "/Communication(Clone)/m_chatLayer/QuickLanguage"), "the phrases' row template showed");
            m_game.Click(Dialogs + "/Communication(Clone)/m_chatLayer/content/QuickLanguage(Clone)#1");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_CHAT) == chats + 2), "the quick phrase never went");
            User other = Server.Login(1, "chat-" + Guid.NewGuid(), "Other Player", ServerState.StartChips);
            using (TcpClient phone = SeatAnotherPlayer(other))
            {
                Assert.True(Frames.Until(() => Game.Model<ITableModel>("TableRoot").GetPosIdByUserId((int)other.Id) > 0), "the other player never sat down");
                new NetConn(phone).Send((int)GG_EnumGameCmd.GG_CMD_APPLY_CHAT, (int)GG_EnumMsgType.GG_ASYN_REQUEST, 0, 3, new GG_ApplyChatRequest { chatContent = Encoding.UTF8.GetBytes("good game") });
                Assert.True(Frames.Until(() => Enumerable.Range(0, history.GetHistoryCount()).Any(i => history.GetHistoryData(i).m_content == "good game" && !history.GetHistoryData(i).m_bIsMyself)), "the other player's line never came");
                m_game.Click(Buttons + "/btnChat");
                Assert.True(Frames.Until(() => Named("Communication(Clone)") != null));
                Frames.Run(3);
                Assert.False(Shown(Dialogs + "/Communication(Clone)/m_emotionLayer"), "the emoticons showed beside the last tab");
                ClickNamed("Communication(Clone)", "m_arrBtns[2]");
                string rows = Dialogs + "/Communication(Clone)/m_historyLayer/m_historyScrollRect/content/";
                Assert.True(Frames.Until(() => Host.Find(rows + "OtherPlayerPrefab(Clone)") != null), "the history lists no other player's line");
                Assert.Equal(new[] { "well played", "Good luck!" }, new[] { TextOf(rows + "MyselfPrefab(Clone)/Content"), TextOf(rows + "MyselfPrefab(Clone)#1/Content") });
                Assert.EndsWith("Other Player:    </color>good game", TextOf(rows + "OtherPlayerPrefab(Clone)/Content"));
                ClickNamed("Communication(Clone)");
                Assert.True(Frames.Until(() => Named("Communication(Clone)") == null, 5), "a tap beside the chat panel left it open");
            }
            BackToLobby();
        }

        /// <summary>Job 22: a player who lets the turn run out is played for (trustee); a tap on the mask takes the cards back.</summary>
        [Fact]
        public void TrusteeOffTakesTheTurnBack()
        {
            EnterTable();
            WaitMyTurn();
            Assert.True(Frames.Until(() => Shown(Table + "/PlayerInfo/goTrusteeMask"), 30), "the trustee mask never showed");
            int offs = Heard(GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF);
            m_game.Click(Table + "/PlayerInfo/goTrusteeMask");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_TRUSTEE_OFF) == offs + 1 && !Shown(Table + "/PlayerInfo/goTrusteeMask")), "trustee never went off");
            BackToLobby();
        }

        /// <summary>Another player's phone: logs in to the table server with its token and enters that room (by default this player's).</summary>
        private TcpClient SeatAnotherPlayer(User other, int roomId = 0)
        {
            string[] host = Server.TableHost.Split(':');
            TcpClient phone = new TcpClient(host[0], int.Parse(host[1]));
            NetConn conn = new NetConn(phone);
            int request = (int)GG_EnumMsgType.GG_ASYN_REQUEST;
            conn.Send((int)GG_EnumGameCmd.GG_CMD_USER_TOKEN_LOGIN_GAMESVR, request, 0, 1, new GG_UserTokenLoginRequest { userToken = Encoding.UTF8.GetBytes(other.Token) });
            conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_ENTER_ROOM, request, 0, 2, new GG_ApplyEnterRoomRequest { roomId = roomId > 0 ? roomId : Server.FindById(Me).RoomId, playerName = Encoding.UTF8.GetBytes(other.Name) });
            return phone;
        }

        /// <summary>
        /// Job 23: a seat's head opens that player's info: Send gift sends that player a rose from the store, each time;
        /// another player's name, id and level, and Add friend, which makes them friends on the server. A prop thrown at a bot
        /// is paid in chips (HTTP) and shown to the table (socket); Send gift opens the store. A bot's info shows its name and the chips its seat shows.
        /// </summary>
        [Fact]
        public void PlayerInfoAddsAFriendAndThrowsAPropAtABot()
        {
            EnterTable();
            User other = Server.Login(1, "table-" + Guid.NewGuid(), "Test User", ServerState.StartChips);
            using (TcpClient phone = SeatAnotherPlayer(other))
            {
                int seat = -1;
                Assert.True(Frames.Until(() => (seat = Game.Model<ITableModel>("TableRoot").GetPosIdByUserId((int)other.Id)) > 0), "the other player never sat down");
                // A rose sent to the player three times, each from the head: the gift popup taken again from its pool takes
                // each send.
                Frames.Until(() => false, 3);
                long chips = Server.FindById(Me).Chips;
                for (int sent = 1; sent <= 3; sent++)
                {
                    m_game.Click(Table + "/PlayerInfo/tfPlayer[" + seat + "]/SeatPlayer_" + seat + "/Seat/btnHead");
                    ClickNamed("PlayerInformation_Others(Clone)", "m_sendGiftBtn");
                    ClickNamed("StoreSystem(Clone)", "GiftStore/gsListCtl/GiftRow/giftStoreRowGroup[0]");
                    ClickNamed("GiftStorePopup(Clone)", "goBtnRight");
                    Assert.True(Frames.Until(() => other.Gifts.Sum(g => g.Count) == sent), "gift " + sent + " never reached the player");
                    Assert.True(Frames.Until(() => Named("GiftStorePopup(Clone)") == null && Named("StoreSystem(Clone)") == null), "the gift popup or the store stayed");
                }
                Assert.True(Server.FindById(Me).Chips < chips);
                m_game.Click(Table + "/PlayerInfo/tfPlayer[" + seat + "]/SeatPlayer_" + seat + "/Seat/btnHead");
                string info = Dialogs + "/PlayerInformation_Others(Clone)";
                Assert.True(Frames.Until(() => Host.Find(info + "/m_nameText") != null && TextOf(info + "/m_nameText") == "Test User"), "the info never showed the other player");
                Assert.Equal(other.Id.ToString(), TextOf(info + "/m_uidText"));
                Assert.Equal("Lv.1", TextOf(info + "/m_levelText"));
                ClickNamed("PlayerInformation_Others(Clone)", "m_addFriendBtn");
                Assert.True(Frames.Until(() => Server.FindById(Me).Friends.Contains(other.Id)), "the friend was never added");
                // (the other jobs' tests find the player's friends as they were)
                lock (NetServer.Gate)
                {
                    Server.FindById(Me).Friends.Remove(other.Id);
                    other.Friends.Remove(Me);
                }
                // The other player throws a bomb at this one and gives a rose: the table tells everyone, and this player sees both fly.
                NetConn conn = new NetConn(phone);
                conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_USE_PROPS, (int)GG_EnumMsgType.GG_ASYN_REQUEST, 0, 3, new GG_ApplyUsePropsRequest { acceptUserId = (int)Me, propsName = Encoding.UTF8.GetBytes("daoju-1") });
                Assert.True(Frames.Until(() => Host.Find(Table + "/PlayerInfo/daoju-1") != null), "the other player's prop never flew");
                Assert.True(Frames.Until(() => Host.Find(Table + "/PlayerInfo/FlyGiftImage(Clone)") == null), "this player's own gift never landed");
                GG_ApplyPresentGiftRequest rose = new GG_ApplyPresentGiftRequest { giftId = 1 };
                rose.acceptorId.Add((int)Me);
                conn.Send((int)GG_EnumGameCmd.GG_CMD_APPLY_PRESENT_GIFT, (int)GG_EnumMsgType.GG_ASYN_REQUEST, 0, 4, rose);
                Assert.True(Frames.Until(() => Host.Find(Table + "/PlayerInfo/FlyGiftImage(Clone)") != null), "the other player's gift never flew");
            }
            int props = Heard(GG_EnumGameCmd.GG_CMD_APPLY_USE_PROPS);
            m_game.Click(Table + "/PlayerInfo/tfPlayer[1]/SeatPlayer_1/Seat/btnHead");
            string bot = Dialogs + "/PlayerInformation_Others(Clone)", botSeat = Table + "/PlayerInfo/tfPlayer[1]/SeatPlayer_1/Seat";
            Assert.True(Frames.Until(() => Host.Find(bot + "/m_nameText") != null && TextOf(bot + "/m_nameText") == TextOf(botSeat + "/textName")), "the bot's info never showed");
            Assert.Equal(TextOf(botSeat + "/textChips"), TextOf(bot + "/m_chipText"));
            // A tap beside the dialog closes it.
            m_game.Click(bot);
            Assert.True(Frames.Until(() => Named("PlayerInformation_Others(Clone)") == null), "a tap beside the info left it open");
            m_game.Click(Table + "/PlayerInfo/tfPlayer[1]/SeatPlayer_1/Seat/btnHead");
            ClickNamed("PlayerInformation_Others(Clone)", "m_arrPropBtns[0]");
            Assert.True(Frames.Until(() => Heard(GG_EnumGameCmd.GG_CMD_APPLY_USE_PROPS) == props + 1), "the prop never went");
            Assert.True(Frames.Until(() => Server.FindById(Me).ChipLog.Take(5).Any(l => l.EndsWith("table prop"))), "the prop was never paid");
            Assert.Null(Named("PlayerInformation_Others(Clone)"));
            // Send gift: the store opens on its gifts for that player (job 27 buys there); closed again.
            m_game.Click(Table + "/PlayerInfo/tfPlayer[1]/SeatPlayer_1/Seat/btnHead");
            ClickNamed("PlayerInformation_Others(Clone)", "m_sendGiftBtn");
            ClickNamed("StoreSystem(Clone)", "PlayCloseAnim");
            Assert.True(Frames.Until(() => Named("StoreSystem(Clone)") == null), "the store stayed open");
            BackToLobby();
        }

        /// <summary>Job 24: the chest lists the timed awards; its login award opens the award with the server's timer.</summary>
        [Fact]
        public void ChestOpensTheLoginAward()
        {
            EnterTable();
            // The login award's wait runs out while the list is open: the chest opens.
            Server.User user = Server.FindById(Me);
            lock (NetServer.Gate)
            {
                user.LoginAwardStep = 1;
                user.LoginAwardReadyAt = DateTime.UtcNow.AddSeconds(60);
            }
            List<object> chestStates = new List<object>();
            Game.Model<IEventDispatcher>("TableRoot", ContextKeys.CONTEXT_DISPATCHER)
                .AddListener(ChestEvent.CMD_UPDATE_CHEST_BOX_ANI_STATE, evt => chestStates.Add(evt.data));
            m_game.Click(Buttons + "/aniChestBox");
            Frames.Expect(() => ChestItemData.LoginAwardCountDownTimeBackGround > 0, "the list never counted down to the login award");
            Assert.Empty(chestStates);
            EngineLoop.RunFor(61);
            Assert.Equal(new object[] { true }, chestStates);
            // The server is moved to that time too, so that it hands out the award that the client now shows.
            lock (NetServer.Gate)
            {
                user.LoginAwardReadyAt = DateTime.UtcNow;
            }
            // A tap beside the list closes it.
            ClickNamed("ChestList(Clone)");
            Assert.True(Frames.Until(() => Named("ChestList(Clone)") == null), "a tap beside the chest list left it open");
            m_game.Click(Buttons + "/aniChestBox");
            ClickNamed("ChestList(Clone)", "OnClickLoginAwardBtn");
            Assert.True(Frames.Until(() => Named("LoginAward(Clone)") != null), "the login award never opened");
            BackToLobby();
        }

        /// <summary>Job 11: the room list shows the stakes and counts; a stake the chips cannot carry asks nothing, one they can seats the player.</summary>
        [Fact]
        public void RoomListSeatsAtTheChosenStake()
        {
            int lists = Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST);
            m_game.Click(Game.LobbyPanel + "/goLobby");
            Assert.True(Frames.Until(() => Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_ROOM_LIST) > lists));
            // Each stake shows its own minimum carry (80 blinds) beside it.
            Assert.True(Frames.Until(() => Host.Find(RoomList) != null));
            Frames.Run(3);
            m_game.Click(RoomList + "/goTabOne");
            Assert.Equal("Min:800", TextOf(RoomList + "/m_arrTabBtnContent[0]/Room1/Text_Bet"));
            Assert.Equal("Min:1,600", TextOf(RoomList + "/m_arrTabBtnContent[0]/Room2/Text_Bet"));
            int blindMatches = Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM);
            // The last stake (50000, carry 4M) is out of a new player's reach: a tip, no request, the list stays.
            ChooseStake(2, 3);
            Assert.Equal("Min:40L", TextOf(RoomList + "/m_arrTabBtnContent[2]/Room4/Text_Bet"));
            Frames.Run(30);
            Assert.Equal(blindMatches, Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM));
            Assert.NotNull(Host.Find(RoomList));
            ChooseStake(0, 1);
            WaitSeated();
            Assert.Equal(blindMatches + 1, Server.HeardCount(Me, GG_EnumHallCmd.GG_CMD_GET_BLIND_MATCH_ROOM));
            Assert.Equal(20, Server.FindById(Me).RoomBlind);
            Assert.Equal(20, Game.Model<ITableModel>("TableRoot").GetRoomInfo().Blind);
            BackToLobby();
        }
    }
}
