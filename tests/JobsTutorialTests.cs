using System;
using System.Linq;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>Job 33: the Rummy tutorial, from the Lobby's Play Now while the server's tutorial switch is on, and back.</summary>
    [Collection("game")]
    public class JobsTutorialTests
    {
        private const string Panel = "RummyGuidanceRoot/Layer_Root/Rummy_Layer_Root/Rummy_Guidance_Panel/";
        private const string Mask = Panel + "GuidanceMask/";
        private const string Dialogs = "RummyGuidanceRoot/Layer_Root/Layer_Dynamic/";
        private readonly Game m_game;

        public JobsTutorialTests(Game game)
        {
            m_game = game;
        }

        /// <summary>Taps what the step shows, a moment after it shows.</summary>
        private void Tap(string path)
        {
            Frames.Expect(() => Host.Find(path) != null && Host.Find(path).activeInHierarchy, path + " never showed");
            Frames.Until(() => false, 0.3);
            m_game.Click(path);
        }

        /// <summary>The card in that slot of the hand (the card carries its script).</summary>
        private static GameObject Card(int slot)
        {
            return Host.Find(Panel + "HandPoker/Panel/Poker_" + slot)?.GetComponentsInChildren<PokerScripts>(false).FirstOrDefault()?.gameObject;
        }

        private static int HandCount => Enumerable.Range(0, 14).Count(i => Card(i) != null);

        private static void TapCard(int slot)
        {
            Frames.Expect(() => Card(slot) != null, "no card in slot " + slot);
            Frames.Until(() => false, 0.5);
            Assert.True(PointerInput.Click(Card(slot)), "the card in slot " + slot + " took no tap");
        }

        private static string Tip => Host.Find(Mask + "tipsView")?.GetComponentsInChildren<Text>(false).FirstOrDefault()?.text;

        [Fact]
        public void J33_Tutorial_PlaysThroughAndBackToTheLobby()
        {
            IMainEnviromentModel main = Game.Model<IMainEnviromentModel>("MainRoot");
            Server.User me = m_game.Server.FindById(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);
            // A new guest: the server's tutorial switch (getswitch newGuide) is on.
            Assert.False(me.GuideRewardTaken);
            Assert.True(main.HasRummyGuidance);
            long chips = me.Chips;
            try
            {
                m_game.Click(Game.LobbyPanel + "/goPlayNow");
                // The tutorial's scene, and its reward paid once by the server (Userinfo/noviceGuide act=getReward): the switch is off.
                Frames.Expect(() => Host.Find(Panel.TrimEnd('/')) != null && me.GuideRewardTaken && !main.HasRummyGuidance, "the tutorial never started");
                Assert.Equal(chips + 2000, me.Chips);
                Assert.Null(Host.Find("LobbyRoot"));

                // Draw: the mask offers the deck and the open pile; the pile's card makes the hand 14.
                Frames.Expect(() => HandCount == 13 && Tip == Language.Instance.getStringWithKey("Guidance.GetCard"), "no draw step");
                // The table's own buttons, as on a real table: the chat panel opens with its phrases and closes on a tap beside
                // it, the store opens and closes.
                using (LoggedExceptions thrown = new LoggedExceptions())
                {
                    m_game.Click(Panel + "ButtonControl/btnChat");
                    Tap(Dialogs + "Communication(Clone)/m_arrBtns[1]");
                    Frames.Expect(() => Host.Find(Dialogs + "Communication(Clone)/m_chatLayer/content/QuickLanguage(Clone)") != null, "the chat panel shows no phrases");
                    Tap(Dialogs + "Communication(Clone)");
                    Frames.Expect(() => Host.Find(Dialogs + "Communication(Clone)") == null, "a tap beside the chat panel left it open");
                    Assert.Empty(thrown.All);
                }
                m_game.Click(Panel + "ButtonControl/btnShop");
                Tap(Dialogs + "StoreSystem(Clone)/PlayCloseAnim");
                Frames.Expect(() => Host.Find(Dialogs + "StoreSystem(Clone)") == null, "the store stayed open");
                Tap(Mask + "btnPokerPool(Clone)");
                Frames.Expect(() => HandCount == 14, "the drawn card never joined the hand");
                // Sort, then discard the new card: tap it, then the discard button.
                Tap(Mask + "btnCollating(Clone)");
                TapCard(13);
                Tap(Mask + "goDiscardBtn(Clone)");
                // Group: the two cards the hand points at, then the group button; the opponent plays; declare.
                Frames.Expect(() => HandCount == 13 && Tip == Language.Instance.getStringWithKey("Guidance.Group"), "no group step");
                TapCard(10);
                TapCard(12);
                Tap(Panel + "ButtonControl/goGroupBtn");
                Tap(Mask + "goDeclare(Clone)");

                // The result: quit goes back to the Lobby, which shows the reward.
                Tap("RummyGuidanceRoot/Layer_Root/Layer_Dynamic/FinalReport(Clone)/btnQuitRoom");
                Frames.Expect(() => Host.Find(Game.LobbyPanel) != null && Host.Find("RummyGuidanceRoot") == null
                    && Game.Model<ISceneStatus>("MainRoot").SceneSwitchComplete.bLoadCompleted, "the Lobby never came back", 20);
                Frames.Expect(() => GlobalUserBaseInfo.GetInstance().GetUserInfo().userTotalChips == (ulong)me.Chips, "the Lobby never showed the reward");
                Assert.False(main.HasRummyGuidance);
            }
            finally
            {
                // A failed run leaves the tutorial for the Lobby all the same.
                if (Host.Find("RummyGuidanceRoot") != null)
                {
                    LobbyControlHelper.RummyGuidanceSceneGotoLobbyScene(Host.Find("RummyGuidanceRoot").GetComponents<ContextView>().First().context.dispatcher, Game.Model<ISceneStatus>("MainRoot"));
                    Frames.Until(() => Host.Find(Game.LobbyPanel) != null && Host.Find("RummyGuidanceRoot") == null, 20);
                }
                HallPops.Pass(m_game);
                // The next tests find the guest as this one did: the tutorial not had, its mask in the Lobby (shown as the Lobby
                // does once its pops are done while the switch is on).
                lock (Server.NetServer.Gate)
                {
                    me.GuideRewardTaken = false;
                }
                main.HasRummyGuidance = true;
                NewGuideManager.GetInstance().LoadGuideMask(ENewGuideStage.PLAYNOW);
            }
        }
    }
}
