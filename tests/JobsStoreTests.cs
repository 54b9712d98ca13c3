using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObdaVel.Lobby;
using ObdaVel.Personal;
using ObdaVel.Public;
using ObdaVel.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace ObdaVel.Tests
{
    /// <summary>
    /// Job 9's sequence as a user meets it after a login: each hall pop that opens (register packs, register award,
    /// sign-in, activities, the reward dialogs they raise) is taken or closed until HallPopViewMgr has shown them all.
    /// </summary>
    public static class HallPops
    {
        public const string Dynamic = "LobbyRoot/Layer_Root/Layer_Dynamic/";
        private static readonly string[] s_buttons =
        {
            "RegistPacks(Clone)/goRegistPacksBtn", "RegistAward(Clone)/goGetRegistAward", "RegistAward(Clone)/goClose",
            "SignAward(Clone)/CloseSignAwardPanel", "ActivityCenter(Clone)/m_BtnClose", "CommonAwardDlg(Clone)/goConfirmBtn",
        };

        public static void Pass(Game game)
        {
            Assert.True(Frames.Until(() => game.Find(Game.LobbyPanel) != null && Manager(game) != null), "no lobby");
            for (int i = 0; i < 40 && !Done(game); i++)
            {
                // A user reacts to what shows a moment later.
                Frames.Until(() => false, 0.5);
                s_buttons.Select(b => game.Find(Dynamic + b)).FirstOrDefault(b => b != null && PointerInput.Click(b));
            }
            Assert.True(Done(game), "the hall pops did not finish");
        }

        public static HallPopViewMgr Manager(Game game)
        {
            return game.Find(Game.LobbyPanel).GetComponent<LobbyMediator>()?.hallPopViewMgr as HallPopViewMgr;
        }

        /// <summary>Every pop shown and closed (the manager's own bookkeeping), and no pop or reward dialog left.</summary>
        public static bool Done(Game game)
        {
            return Finished(Manager(game)) && s_buttons.All(b => game.Find(Dynamic + b.Split('/')[0]) == null);
        }

        /// <summary>The manager has shown every pop and none is showing.</summary>
        public static bool Finished(HallPopViewMgr mgr)
        {
            var states = (Dictionary<PopViewId, PopViewState>)typeof(HallPopViewMgr).GetField("m_viewsState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mgr);
            bool showing = (bool)typeof(HallPopViewMgr).GetField("m_isShowing", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mgr);
            return states.Count == (int)PopViewId.PopView_Count && states.Values.All(s => s == PopViewState.State_Finished) && !showing;
        }
    }

    /// <summary>Runs a class's tests in the order of their names (J09 before J25 ...): some jobs build on what earlier ones stored.</summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// Jobs of the store, payment, gifts and the lobby's awards (9, 25-28, 35-41, 44), driven as a user does from the Lobby.
    /// Billing answers unpaid: only Server.MarkOrderPaid (the test standing in for the payment provider) pays an order.
    /// </summary>
    [Collection("game")]
    [TestCaseOrderer("ObdaVel.Tests.ByName", "ObdaVel.Tests")]
    public class JobsStoreTests
    {
        private const string Dynamic = HallPops.Dynamic;
        private const string Lobby = Game.LobbyPanel;
        private const string Store = Dynamic + "StoreSystem(Clone)";
        private const string GoodsRow = Store + "/m_SmsListRect/content/m_smsItem(Clone)";
        private readonly Game m_game;

        public JobsStoreTests(Game game)
        {
            m_game = game;
        }

        private ServerState Server { get { return m_game.Server; } }
        private static UserBaseInfo Me { get { return GlobalUserBaseInfo.GetInstance().GetUserInfo(); } }
        private User MyUser { get { return Server.FindById(Me.userID); } }
        private HallPopViewMgr Pops { get { return HallPops.Manager(m_game); } }

        private string Text(string path)
        {
            GameObject go = m_game.Find(path);
            return go == null ? null : go.GetComponents<Text>().Select(t => t.text).FirstOrDefault();
        }

        /// <summary>A user's tap: once the thing shows, a moment later (a third of a second).</summary>
        private void Tap(string path)
        {
            Frames.Expect(() => m_game.Find(path) != null, "nothing to tap at " + path);
            Frames.Run(10);
            m_game.Click(path);
        }

        /// <summary>Closes what the path names (its close button's path) and waits until its dialog left.</summary>
        private void Close(string closeButton)
        {
            Tap(closeButton);
            string dialog = closeButton.Substring(0, closeButton.IndexOf("(Clone)") + 7);
            Frames.Expect(() => m_game.Find(dialog) == null, dialog + " stayed open");
        }

        /// <summary>The chips the server holds for the user, shown in the Lobby too (a notice from the hall).</summary>
        private void ChipsAre(long chips)
        {
            Assert.Equal(chips, MyUser.Chips);
            Frames.Expect(() => Me.userTotalChips == (ulong)chips, "the client's chips never followed the server's");
        }

        /// <summary>Buys the store's first chip pack (store open): the order it placed, unpaid.</summary>
        private Order BuyFirstPack()
        {
            int orders = Server.Orders(MyUser).Count;
            Tap(GoodsRow);
            Frames.Expect(() => Server.Orders(MyUser).Count == orders + 1, "no order placed");
            return Server.Orders(MyUser).Last();
        }

        /// <summary>Job 9: the guest's first login went through the hall pops (register packs, register award; the sign-in
        /// stays closed while the register award runs, and the activity pop is skipped on its first day), each taken and closed.</summary>
        [Fact]
        public void J09_HallPopsRanInOrderAndFinished()
        {
            Assert.True(HallPops.Finished(Pops));
            Assert.Equal(1, Pops.m_registModel.GetAwardDay());
            Assert.Contains(MyUser.ChipLog, l => l.EndsWith("welcome pack"));
            Assert.Contains(MyUser.ChipLog, l => l.EndsWith("novice award day 1"));
            Assert.DoesNotContain(MyUser.ChipLog, l => l.EndsWith("sign-in award"));
        }

        /// <summary>Job 25: a chip pack bought in the store places an order that stays unpaid (the device's billing answers
        /// unpaid): no chips come. The second pay way, from the pay level (5, as the login tells it) on: the SMS channel
        /// opens on a tap and its merchant (Fortumo) orders its pack, unpaid too.</summary>
        [Fact]
        public void J25_ChipStoreOrderStaysUnpaid()
        {
            long chips = MyUser.Chips;
            Tap(Lobby + "/goStore");
            Frames.Expect(() => m_game.Find(GoodsRow) != null, "no goods in the store");
            Assert.Equal("Rs.80", Text(GoodsRow + "/m_sellingPrice"));
            Assert.Equal("50,000", Text(GoodsRow + "/m_reducedRate"));
            Order order = BuyFirstPack();
            Assert.Equal(1, order.GoodsId);
            Assert.False(order.Paid);
            Frames.Until(() => false, 1);
            ChipsAre(chips);
            Close(Store + "/PlayCloseAnim");

            Server.AddExp(MyUser, Math.Max(0, ServerState.ExpToReach(5) - MyUser.Exp));
            Tap(Lobby + "/goSetting");
            Tap(Dynamic + "SettingCenter(Clone)/goSwitchAccount");
            Frames.Expect(() => m_game.Find(Game.GuestButton) != null, "no way back to the login");
            m_game.Login();
            chips = MyUser.Chips;
            Tap(Lobby + "/goStore");
            // (the channel entries share one name: the SMS one is known by its label)
            Transform sms = null;
            Frames.Expect(() => (sms = m_game.Find(Store + "/m_channelList")?.GetComponentsInChildren<StoreChannelItem>(false).Select(c => c.transform)
                .FirstOrDefault(c => c.Find("textNormalPayType").GetComponent<Text>().text == "SMS")) != null, "no SMS channel");
            Frames.Run(10);
            Assert.True(PointerInput.Click(sms.Find("m_channel").gameObject));
            Frames.Run(10);
            Assert.True(PointerInput.Click(sms.Find("m_merchant/SMS").gameObject));
            Frames.Expect(() => Text(GoodsRow + "/m_sellingPrice") == "Rs.30", "the SMS merchant's packs never showed");
            order = BuyFirstPack();
            Assert.Equal(34, HttpApi.MerchantOf(order.GoodsId));
            Assert.False(order.Paid);
            Frames.Until(() => false, 1);
            ChipsAre(chips);
            // (back to Google Play, which the other store jobs buy with)
            Tap(Store + "/m_channelList/ItemContainer(Clone)/m_merchant/Google Play");
            Close(Store + "/PlayCloseAnim");
        }

        /// <summary>Job 26: once the provider pays an order, its chips come and the purchase history lists it.</summary>
        [Fact]
        public void J26_PaidOrderIsCreditedAndListedInHistory()
        {
            using LoggedExceptions thrown = new LoggedExceptions();
            long chips = MyUser.Chips;
            Tap(Lobby + "/goStore");
            Order order = BuyFirstPack();
            Assert.True(Server.MarkOrderPaid(order.Id));
            ChipsAre(chips + 50000);
            Tap(Store + "/goHistory");
            string row = Dynamic + "PurchaseRecord(Clone)/m_ScrollRect/content/m_historyItem(Clone)";
            Frames.Expect(() => m_game.Find(row) != null, "the history lists nothing");
            Assert.Equal("80", Text(row + "/Text_Price"));
            Assert.Equal("50000 chips", Text(row + "/Text_Item"));
            Assert.Empty(thrown.All);
            Close(Dynamic + "PurchaseRecord(Clone)/PlayCloseAnim");
            // Opened again (from the pool), the history asks anew and lists the purchase paid meanwhile.
            Assert.True(Server.MarkOrderPaid(BuyFirstPack().Id));
            Tap(Store + "/goHistory");
            Frames.Expect(() => m_game.Find(row + "#1") != null, "the reopened history did not list the new purchase");
            Close(Dynamic + "PurchaseRecord(Clone)/PlayCloseAnim");
            Close(Store + "/PlayCloseAnim");
        }

        /// <summary>Job 27: in the store's gift tab the user picks a rose and buys it for good: its price is taken and the
        /// rose is in the bag.</summary>
        [Fact]
        public void J27_GiftStoreBuysAGiftForGood()
        {
            long chips = MyUser.Chips;
            Tap(Lobby + "/goStore");
            Tap(Store + "/topScoreTabBar/m_pages/Binds[1].goName");
            string gift = Store + "/GiftStore/gsListCtl/GiftRow/giftStoreRowGroup[0]";
            Frames.Expect(() => Text(gift + "/m_chip") == "100", "the gift list shows no rose at 100");
            Tap(gift);
            string popup = Dynamic + "GiftStorePopup(Clone)";
            Frames.Expect(() => m_game.Find(popup + "/m_timeTab") != null && m_game.Find(popup + "/m_timeTab").transform.childCount == 4, "no time options");
            Frames.Run(10);
            Assert.True(PointerInput.Click(m_game.Find(popup + "/m_timeTab").transform.GetChild(3).gameObject));
            Tap(popup + "/goBtnRight");
            Frames.Expect(() => m_game.Find(popup) == null, "the gift popup stayed");
            Frames.Expect(() => MyUser.Gifts.Any(g => g.GiftId == 1 && g.DueTime == DateTime.MaxValue), "no rose for good in the bag");
            ChipsAre(chips - 100 * 100);
            Close(Store + "/PlayCloseAnim");
        }

        /// <summary>Job 28: the bag is loaded at login (a purchase in the lobby's store does not reach it before), so after
        /// switching account back in, the personal center's bag lists the rose (job 27, and a second one): it is shown on the
        /// player's card, then one is sold, its amount typed on the keypad.</summary>
        [Fact]
        public void J28_BagShowsThenSellsAGift()
        {
            User user = MyUser;
            string popup = Dynamic + "GiftStorePopup(Clone)";
            string rose = Dynamic + "PersonalCenter(Clone)/MyGoods/ugListCtl/GiftRow/userGiftRowGroup[1]";
            Tap(Lobby + "/goSetting");
            Tap(Dynamic + "SettingCenter(Clone)/goSwitchAccount");
            Frames.Expect(() => m_game.Find(Game.GuestButton) != null, "no way back to the login");
            lock (NetServer.Gate)
            {
                user.Gifts.Single(g => g.GiftId == 1).Count++;
            }
            m_game.Login();
            long chips = user.Chips;
            Tap(Lobby + "/goPersonalCenter");
            Tap(rose);
            Tap(popup + "/goBtnLeft");
            Frames.Expect(() => user.Gifts.Single(g => g.GiftId == 1).Showing, "the rose is not shown");
            Frames.Expect(() => m_game.Find(popup) == null, "the gift popup stayed");
            Tap(rose);
            Tap(popup + "/goBtnRight");
            // The amount typed on the keypad: one of the two roses (it opens with both); its enter closes it.
            string sell = Dynamic + "GiftStore_Sell(Clone)", keypad = Dynamic + "KeyPad(Clone)";
            Frames.Expect(() => Text(sell + "/goTextInput") == "2", "the sale window does not offer both roses");
            Tap(sell + "/OnClickInput");
            Tap(keypad + "/m_arrBtns[1]");
            Assert.Equal("1", Text(sell + "/goTextInput"));
            Assert.Equal("50", Text(sell + "/goTextPriceNumber"));
            Close(keypad + "/OnClickEnterBtn");
            Tap(sell + "/OnClickSale");
            Frames.Expect(() => user.Gifts.Single(g => g.GiftId == 1).Count == 1, "one rose was not sold");
            ChipsAre(chips + 50);
            Frames.Expect(() => m_game.Find(sell) == null, "the sale popup stayed");
            // The bag's chip store button opens the store over it.
            Tap(Dynamic + "PersonalCenter(Clone)/MyGoods/OnClickChipStoreBtn");
            Close(Store + "/PlayCloseAnim");
            Close(Dynamic + "PersonalCenter(Clone)/cancelButton");
        }

        /// <summary>Job 35: once the register award ended (a week on; job 9: not before), back in after switching account, the
        /// sign-in pop claims today's award by itself when it opens. Today is the cycle's third signed day: the pop shows the
        /// day's 2000 chips with the three-day bonus of 5000, as the claim pays them.</summary>
        [Fact]
        public void J35_SignInAwardClaimedOnceTheRegisterAwardEnded()
        {
            User user = MyUser;
            lock (ObdaVel.Server.NetServer.Gate)
            {
                user.Created = user.Created.AddDays(-9);
                user.SignedDays.Add(user.Day.AddDays(-2));
                user.SignedDays.Add(user.Day.AddDays(-1));
            }
            Tap(Lobby + "/goSetting");
            Tap(Dynamic + "SettingCenter(Clone)/goSwitchAccount");
            Frames.Expect(() => m_game.Find(Game.GuestButton) != null, "no way back to the login");
            m_game.Click(Game.GuestButton);
            string todayText = null;
            Frames.Expect(() => !string.IsNullOrEmpty(todayText = m_game.Find(Dynamic + "SignAward(Clone)")?.GetComponent<SignAwardView>().textTodayAward.text),
                "the sign-in pop never showed today's award");
            Assert.Contains(FormatUtility.GetFormatOmitChipsNum(7000UL), todayText);
            HallPops.Pass(m_game);
            lock (ObdaVel.Server.NetServer.Gate)
            {
                user.Created = user.Created.AddDays(9);
            }
            Assert.True(Frames.OnServer(() => user.SignedDays.Contains(DateTime.UtcNow.Date)));
            Assert.Equal(1, Frames.OnServer(() => user.ChipLog.Count(l => l.EndsWith("sign-in award"))));
            Assert.EndsWith(" +7000 sign-in award", Frames.OnServer(() => user.ChipLog.First(l => l.EndsWith("sign-in award"))));
            Frames.Expect(() => Pops.m_signModel.GetSignAwardData().isAward == 1, "the sign-in model does not know today is signed");
        }

        /// <summary>Job 36: the login award's chest: taking it credits the step's chips and starts the next step's wait.</summary>
        [Fact]
        public void J36_LoginAwardChestGivesChipsAndWaits()
        {
            User user = MyUser;
            long chips = user.Chips;
            int step = user.LoginAwardStep;
            Tap(Lobby + "/goLoginAward");
            Tap(Dynamic + "LoginAward(Clone)/goGetAward");
            // (read under the server's lock: it sets the step, then the next step's time)
            Frames.Expect(() => user.LoginAwardStep == step + 1 && user.LoginAwardReadyAt > DateTime.UtcNow, "the award was not taken, or no wait for the next step");
            Frames.Expect(() => (Text(Dynamic + "LoginAward(Clone)/textGetAward") ?? "").StartsWith("00:"), "no countdown to the next step");
            Assert.True(user.Chips > chips);
            Close(Dynamic + "LoginAward(Clone)/goCancle");
            // Once the wait is over (the lobby's five minutes on the client, the server's clock set there), the dialog opened
            // again (from the pool) counts from the lobby's time and its chest can be taken.
            lock (ObdaVel.Server.NetServer.Gate)
            {
                user.LoginAwardReadyAt = DateTime.UtcNow;
            }
            EngineLoop.RunFor(301);
            Tap(Lobby + "/goLoginAward");
            Tap(Dynamic + "LoginAward(Clone)/goGetAward");
            Frames.Expect(() => user.LoginAwardStep == step + 2, "the reopened award was not taken");
            Close(Dynamic + "LoginAward(Clone)/goCancle");
        }

        /// <summary>Job 37: the register award of the first day was taken in its pop; the model marks the day taken.</summary>
        [Fact]
        public void J37_RegisterAwardDayOneTaken()
        {
            Assert.Equal(new[] { 1 }, MyUser.RegisterDaysClaimed.ToArray());
            Assert.Single(MyUser.ChipLog, l => l.Contains("novice award"));
            Assert.False(Pops.m_registModel.isAward());
        }

        /// <summary>Job 38: the register packs were taken once; the server offers them no more.</summary>
        [Fact]
        public void J38_RegisterPacksTakenOnce()
        {
            Assert.True(MyUser.InitialRewardTaken);
            Assert.Single(MyUser.ChipLog, l => l.EndsWith("welcome pack"));
        }
        /// <summary>Job 39: with diamonds from rounds played (a diamond a round; 5 more rounds won), the first exchange item,
        /// confirmed, trades 5 diamonds for 5000 chips. The records then list it, the help tells the rules; each closes.</summary>
        [Fact]
        public void J39_DiamondWinnerExchangesDiamondsForChips()
        {
            User user = MyUser;
            int diamonds, exchanges;
            long chips;
            lock (NetServer.Gate)
            {
                user.Wins += 5;
                diamonds = user.Wins + user.Losses - user.DiamondSpent;
                exchanges = user.DiamondExchanges.Count;
                chips = user.Chips;
            }
            Tap(Lobby + "/goDiamondWinnerIcon");
            string item = Dynamic + "DiamondWinner(Clone)/goScroll/content/goExchangeItemHorizontalGroup(Clone)0/Item0";
            Frames.Expect(() => Text(Dynamic + "DiamondWinner(Clone)/goNumber") == diamonds.ToString(), "the diamonds from the rounds are not shown");
            Assert.Equal("5000 chips", Text(item + "/textDesc"));
            Assert.Equal("5", Text(item + "/textCount"));
            Tap(item);
            Frames.Expect(() => m_game.Find(Dynamic + "CommonPopUp(Clone)") != null, "no confirmation asked");
            Frames.Run(10);
            Assert.True(PointerInput.Click(m_game.Find(Dynamic + "CommonPopUp(Clone)").GetComponent<CommonPopView>().btnRight.gameObject));
            Frames.Expect(() => user.DiamondExchanges.Count == exchanges + 1, "no exchange made");
            ChipsAre(chips + 5000);
            Assert.Equal(diamonds - 5, user.Wins + user.Losses - user.DiamondSpent);
            Frames.Expect(() => Text(Dynamic + "Reward_Normal_Success(Clone)/textDesc") != null, "no success pop");
            Close(Dynamic + "Reward_Normal_Success(Clone)/goConfirm");
            Tap(Dynamic + "DiamondWinner(Clone)/goRecord");
            Frames.Expect(() => Text(Dynamic + "RewardRecord(Clone)/scrollRect/content/goExchangeRecoredItem(Clone)0/goTextName") == "5000 chips", "the records lack the exchange");
            Close(Dynamic + "RewardRecord(Clone)/goClose");
            Tap(Dynamic + "DiamondWinner(Clone)/goHelp");
            Frames.Expect(() => (Text(Dynamic + "Diamond_Help(Clone)/goTextDesc") ?? "").StartsWith("Every round you play earns a diamond"), "the help shows no rules");
            Close(Dynamic + "Diamond_Help(Clone)/goClose");
            Close(Dynamic + "DiamondWinner(Clone)/goClose");
        }

        /// <summary>Job 40: after the first paid purchase (job 26) the first-pay package's three awards can be received:
        /// its chips and its two gifts.</summary>
        [Fact]
        public void J40_FirstPayPackageReceivedAfterFirstPurchase()
        {
            User user = MyUser;
            long chips = user.Chips;
            Tap(Lobby + "/goFirstPay");
            string window = Dynamic + "First_Pay(Clone)";
            Frames.Expect(() => Text(window + "/totalValue") == "Rs.180", "the package shows no value");
            Assert.Equal("1L", Text(window + "/commodities/Commodity_1/Text_Number"));
            Assert.Equal("7 days", Text(window + "/commodities/Commodity_2/Text_Number"));
            Assert.NotNull(m_game.Find(window + "/go_receive"));
            Tap(window + "/ClickBtnInWindow");
            Frames.Expect(() => user.FirstPayRewardTaken, "the package was not received");
            ChipsAre(chips + 100000);
            Assert.True(Frames.OnServer(() => user.Gifts.Any(g => g.GiftId == 3)));
            Close(Dynamic + "CommonAwardDlg(Clone)/goConfirmBtn");
            Close(window + "/ClickCloseBtn");
        }

        /// <summary>Job 42: the pay-gift window lists the packs of the game's own data file (Resources TestData/PayGiftData)
        /// and counts down; its pay-way button opens the pay ways (one is chosen), and its price button orders the shown pack's goods, unpaid.</summary>
        [Fact]
        public void J42_PayGiftListsThePacksAndOrdersUnpaid()
        {
            string window = Dynamic + "PayGift(Clone)";
            int orders = Server.Orders(MyUser).Count;
            Tap(Lobby + "/goPayGiftIcon");
            Frames.Expect(() => m_game.Find(window + "/Plan_PayGift_Left_Button(Clone)") != null, "no packs listed");
            PayGiftBtnView[] packs = m_game.Find(window).GetComponent<PayGiftView>().Plan_PayGiftBtn.Select(b => b.GetComponent<PayGiftBtnView>()).ToArray();
            Assert.Equal(new[] { "Big pack", "Flash pack", "Starter pack" }, packs.Select(p => p.Text_2.text).OrderBy(n => n));
            string seconds = Text(window + "/m_Time/m_arrCountText[2]");
            Frames.Expect(() => Text(window + "/m_Time/m_arrCountText[2]") != seconds, "the countdown does not run");
            Assert.Null(m_game.Find(window + "/select_Pay"));
            Tap(window + "/Button_Pay");
            Assert.NotNull(m_game.Find(window + "/select_Pay"));
            // The pack's pay way chosen from the pay ways' list: the list folds and the pay-way button's arrow turns back.
            Tap(window + "/select_Pay/Plan_payment_Btn(Clone)");
            Frames.Expect(() => m_game.Find(window + "/select_Pay") == null && m_game.Find(window + "/Button_Pay/Image_Arrow_Down") == null, "the pay way was not chosen");
            Tap(window + "/Button_IDR");
            Frames.Expect(() => Server.Orders(MyUser).Count == orders + 1, "no order placed");
            Order order = Server.Orders(MyUser).Last();
            Assert.Equal(packs.Single(p => p.ISPress).m_payGiftData.m_payment[0].m_produst_id, order.GoodsId.ToString());
            Assert.False(order.Paid);
            Close(window + "/goClose");
        }

        /// <summary>Job 41: a lost game left the player below the smallest table's minimum and the hall told him he is
        /// bankrupt; in the lobby the discount offer opens. Its pack shows its price and is ordered unpaid, and once paid its
        /// discounted chips come.</summary>
        [Fact]
        public void J41_BankruptOfferOrdersDiscountedChips()
        {
            using LoggedExceptions thrown = new LoggedExceptions();
            User user = MyUser;
            string offer = Dynamic + "BankruptDiscount(Clone)";
            // (the answers to the lobby's own requests come in first: a late one would show the chips from before the loss)
            Frames.Until(() => false, 1);
            lock (NetServer.Gate)
            {
                Server.AddChips(user, 100 - user.Chips, "lost at the table");
            }
            ChipsAre(100);
            Frames.Expect(() => m_game.Find(offer) != null, "no bankrupt offer");
            Frames.Run(10);
            Assert.Empty(thrown.All);
            int orders = Server.Orders(user).Count;
            Assert.Equal("Rs.80", Text(offer + "/m_goArrButton_PayItem[0]/goPrice/Text"));
            Tap(offer + "/m_goArrButton_PayItem[0]");
            Frames.Expect(() => Server.Orders(user).Count == orders + 1, "no order placed");
            Order order = Server.Orders(user).Last();
            Assert.False(order.Paid);
            Assert.Equal(75000, order.Chips);
            ChipsAre(100);
            // The merchant button opens the merchants' list; its second entry, SMS: its own two packs take the buttons, and one
            // is ordered unpaid too.
            Assert.Null(m_game.Find(offer + "/m_goPayMerchantChoose"));
            Tap(offer + "/OnClickMerchantSelectBtn");
            Assert.NotNull(m_game.Find(offer + "/m_goPayMerchantChoose"));
            Tap(offer + "/m_goPayMerchantChoose/tfContent/BankruptMerchantItem(Clone)#1");
            Frames.Expect(() => Text(offer + "/m_goArrButton_PayItem[0]/textChipsBeforeDiscount") == "30,000", "the SMS packs never showed");
            Assert.Equal("65,000", Text(offer + "/m_goArrButton_PayItem[1]/textChipsBeforeDiscount"));
            Tap(offer + "/m_goArrButton_PayItem[1]");
            Frames.Expect(() => Server.Orders(user).Count == orders + 2, "no SMS order placed");
            Assert.Equal(12, Server.Orders(user).Last().GoodsId);
            Assert.False(Server.Orders(user).Last().Paid);
            ChipsAre(100);
            Assert.True(Server.MarkOrderPaid(order.Id));
            ChipsAre(75100);
            Close(offer + "/ClosePanel");
        }

        /// <summary>Job 44: a CD key typed in the settings' CD key pop gives its chips once.</summary>
        [Fact]
        public void J44_CdKeyGivesItsChipsOnce()
        {
            long chips = MyUser.Chips;
            Tap(Lobby + "/goSetting");
            Tap(Dynamic + "SettingCenter(Clone)/goCDKey");
            string pop = Dynamic + "CD_Key_Pop(Clone)";
            Frames.Expect(() => m_game.Find(pop + "/m_IfKey") != null, "no CD key pop");
            m_game.Find(pop + "/m_IfKey").GetComponent<InputField>().text = "rummy2026";
            Tap(pop + "/m_BtnVerification");
            Frames.Expect(() => MyUser.UsedCdKeys.Contains("RUMMY2026"), "the key was not taken");
            ChipsAre(chips + 20000);
            Close(Dynamic + "CommonAwardDlg(Clone)/goConfirmBtn");
            Close(pop + "/m_BtnClose");
            Close(Dynamic + "SettingCenter(Clone)/goCancle");
        }
    }
}
