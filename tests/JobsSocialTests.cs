using System;
using System.Linq;
using Obdavel.Lobby;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>Jobs 29–32, 34, 43, 45–48, 50: the lobby's social dialogs, driven by clicks from the Lobby and back.</summary>
    [Collection("game")]
    [TestCaseOrderer("ObdaVel.Tests.ByName", "ObdaVel.Tests")]
    public class JobsSocialTests
    {
        private const string Lobby = Game.LobbyPanel + "/";
        private const string Dyn = "LobbyRoot/Layer_Root/Layer_Dynamic/";
        private readonly Game m_game;

        public JobsSocialTests(Game game)
        {
            m_game = game;
        }

        private Server.User Me => m_game.Server.FindById(GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);

        /// <summary>Waits until the text at that path reads as expected.</summary>
        private void Sees(string path, string expected)
        {
            Func<string> text = () => m_game.Find(path)?.GetComponent<Text>().text;
            Frames.Until(() => text() == expected);
            Assert.Equal(expected, text());
        }

        private void Shows(string path, bool shown = true)
        {
            Assert.True(Frames.Until(() => (m_game.Find(path) != null) == shown), path + (shown ? " never showed" : " never went"));
        }

        /// <summary>A finger needs a frame or two after a row shows before it can tap it.</summary>
        private void Click(string path)
        {
            Shows(path);
            Frames.Run(2);
            m_game.Click(path);
        }

        /// <summary>Types into the input field at that path once it is there.</summary>
        private void Type(string path, string text)
        {
            Shows(path);
            Frames.Run(2);
            m_game.Find(path).GetComponent<InputField>().text = text;
        }

        /// <summary>Job 29: the friend list shows the server's friend; delete mode removes it; a friend message adds its sender and goes.</summary>
        [Fact]
        public void J29_Friends_ListDeleteAndMessages()
        {
            Server.User me = Me, friend = m_game.Server.Login(1, "friend-" + Guid.NewGuid(), "Ravi", 30000), stranger = m_game.Server.Login(1, "stranger-" + Guid.NewGuid(), "Asha", 1000);
            lock (Server.NetServer.Gate)
            {
                me.Friends.Add(friend.Id);
                friend.Friends.Add(me.Id);
            }
            Server.Message msg = m_game.Server.AddMessage(me, 3, "Asha", "Let's play!", 0, stranger.Id);
            string v = Dyn + "FriendsSystem(Clone)/", d = v.TrimEnd('/');
            Click(Lobby + "goTeman");
            Sees(v + "m_SvFriendsList/content/listItemPrefab(Clone)0/text_Name", "Ravi");
            FriendsSystemView view = m_game.Find(d).GetComponent<FriendsSystemView>();
            Frames.Expect(() => view.m_friend_model.GetTotalFriendsState(), "the list never finished loading");
            // The friend's row opens his info; its gift opens the gift store for him: the rose bought there is his.
            string pop = Dyn + "FriendsInfoPop(Clone)", store = Dyn + "StoreSystem(Clone)", gift = store + "/GiftStore/gsListCtl/GiftRow/giftStoreRowGroup[0]";
            Click(v + "m_SvFriendsList/content/listItemPrefab(Clone)0/goButtonClick");
            Sees(pop + "/textUserName", "Ravi");
            Click(pop + "/OnClickGiftBtn");
            Sees(gift + "/m_chip", "100");
            Click(gift);
            Click(Dyn + "GiftStorePopup(Clone)/goBtnRight");
            Frames.Expect(() => friend.Gifts.Any(g => g.GiftId == 1), "the rose never went to the friend");
            Click(store + "/PlayCloseAnim");
            Click(pop);
            Shows(pop, false);
            Click(v + "m_BtnDelete");
            Click(v + "m_SvFriendsList/content/listItemPrefab(Clone)0/goButton_Delete");
            Frames.Expect(() => !me.Friends.Contains(friend.Id) && !friend.Friends.Contains(me.Id), "the server never dropped the friend");
            Frames.Expect(() => view.m_friend_model.GetFriendsCount() == 0, "the model still holds the friend");
            Shows(v + "m_goNoFriends");

            Click(v + "m_TabBtnMsg");
            Sees(v + "m_SvMsgList/content/BtnItem(Clone)0/textContent", "Let's play!");
            Frames.Expect(() => view.m_friend_msg_model.GetTotalFriendsMessageState(), "the messages never finished loading");
            Click(v + "m_SvMsgList/content/BtnItem(Clone)0/goAddFriendBtn");
            Frames.Expect(() => me.Friends.Contains(stranger.Id), "adding the message's sender never reached the server");
            Frames.Expect(() => !me.Messages.Contains(msg) && view.m_friend_msg_model.GetFriendMessagesCount() == 0, "the message stayed once its sender was added");
            Shows(v + "m_goNoMsg");
            Click(v + "m_BtnClose");
            Shows(d, false);
        }

        /// <summary>Job 30: the rank lists (world today and total, friends) come from the server's users.</summary>
        [Fact]
        public void J30_Rank_WorldAndFriendsLists()
        {
            string v = Dyn + "Ranking(Clone)/", d = v.TrimEnd('/');
            Click(Lobby + "goRank");
            RankView view = null;
            Frames.Expect(() => (view = m_game.Find(d)?.GetComponent<RankView>()) != null && view.m_rank_model?.GetWorldTodayInfo()?.baseList.Count > 0, "no world rank");
            Click(v + "m_TabBtnTotal");
            Frames.Expect(() => view.m_rank_model.GetWorldTotalInfo()?.baseList.Any(r => r.m_nUserId == Me.Id && r.m_nCurChips == (ulong)Me.Chips) == true, "the world total list lacks the player's chips");
            Assert.Equal(m_game.Server.Users().Max(u => u.Chips), (long)view.m_rank_model.GetWorldTotalInfo().baseList[0].m_nCurChips);
            // A row opens that player's info; a tap beside it closes it.
            Click(v + "m_SvWorldTotalList/content/m_RankItem1st(Clone)0");
            Sees(Dyn + "Ranking_Player_Information(Clone)/textUserName", FormatUtility.GetOmitedName(view.m_rank_model.GetWorldTotalInfo().baseList[0].m_cUserName));
            Click(Dyn + "Ranking_Player_Information(Clone)");
            Shows(Dyn + "Ranking_Player_Information(Clone)", false);
            Click(v + "m_LTabBtnFriends");
            Frames.Expect(() => view.m_rank_model.GetFriendsTotalInfo()?.baseList.Any(r => r.m_nUserId == Me.Id) == true, "the friends list lacks the player");
            Shows(v + "m_SvFriendsTotalList");
            Click(v + "m_BtnClose");
            Shows(d, false);
        }

        /// <summary>Job 31: deleting a message whose award waits asks first; the award is received (chips on the server), then
        /// the message is deleted: its row goes at once, and with the last one the empty layer shows.</summary>
        [Fact]
        public void J31_MessageCenter_ReceiveAwardAndDelete()
        {
            Server.User me = Me;
            Server.Message gift;
            long chips;
            lock (Server.NetServer.Gate)
            {
                me.Messages.Clear();
                gift = m_game.Server.AddMessage(me, 1, "Bonus", "A gift from the table.", 3000, 0);
                chips = me.Chips;
            }
            string d = Dyn + "MessageCenter(Clone)", row = d + "/m_listScroll/content/BtnItem(Clone)";
            Click(Lobby + "goMessageCenter");
            Sees(row + "/m_titleText", "Bonus");
            ObdaVel.Lobby.MessageCenterItem item = m_game.Find(row).GetComponent<ObdaVel.Lobby.MessageCenterItem>();
            Click(d + "/goDelete");
            Click(row + "/List/Image_List_Bg/Button_Delete");
            Click(Dyn + "CommonPopUp(Clone)/Btns/goCancleHelpPop");
            Shows(Dyn + "CommonPopUp(Clone)", false);
            lock (Server.NetServer.Gate)
            {
                Assert.Contains(gift, me.Messages);
            }
            Click(row + "/m_confirmBtn");
            // The client's own message loses its award once it has the reply; only then does Delete go without asking.
            Frames.Expect(() => gift.AwardStatus == 2 && me.Chips == chips + 3000 && item.m_data.m_nMsgAwardStatus == 0, "the award never arrived");
            Click(row + "/List/Image_List_Bg/Button_Delete");
            Frames.Expect(() => !me.Messages.Contains(gift), "the message was never deleted");
            Shows(row, false);
            Shows(d + "/m_defaultLayer");
            Click(d + "/m_BtnClose");
            Shows(d, false);
            // Opened again (taken from the pool), the center asks the server anew and lists what came meanwhile.
            m_game.Server.AddMessage(me, 1, "News", "A new table opened.", 0, 0);
            Click(Lobby + "goMessageCenter");
            Sees(d + "/m_listScroll/content/NoBtnItem(Clone)/m_titleText", "News");
            Click(d + "/m_BtnClose");
            Shows(d, false);
        }

        /// <summary>Job 32: a bug report typed in the feedback window reaches the server and shows as the player's bubble.</summary>
        [Fact]
        public void J32_Feedback_SendsABugReport()
        {
            string center = Dyn + "FeedbackCenter(Clone)", win = Dyn + "FeedbackCenter_Window(Clone)";
            // The center asks for the list as it opens; the report goes once that answer is in (a later one would be taken
            // for the list asked after the send).
            ObdaVel.Feedback.IFeedbackHttpService service = Game.Model<ObdaVel.Feedback.IFeedbackHttpService>("MainRoot");
            int answers = 0;
            strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback answered = () => answers++;
            service.dispatcher.AddListener(ObdaVel.Main.FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, answered);
            Click(Lobby + "goFeedBack");
            Frames.Expect(() => answers == 1, "the center's list never came");
            service.dispatcher.RemoveListener(ObdaVel.Main.FeedbackEvent.EVENT_RESPONSE_FEEDBACKDATA, answered);
            Click(center + "/OnClickBug");
            Shows(win + "/InputMessage");
            Type(win + "/InputMessage", "The table froze");
            Click(win + "/SendButton");
            Frames.Expect(() => Me.Feedbacks.Any(f => f.Type == 3 && f.Content == "The table froze"), "the server got no report");
            Sees(win + "/Content/myMassageTemplate(Clone)/MassageBubble/Text", "The table froze");
            Click(win + "/CloseFeedbackWindow");
            Shows(win, false);
            // The window taken again from the pool shows the newly chosen kind's title.
            Click(center + "/OnClickSuggestion");
            Shows(win + "/title/Suggestion");
            Shows(win + "/title/Bug", false);
            Click(win + "/CloseFeedbackWindow");
            Click(center + "/cancelButton");
            Shows(win, false);
            Shows(center, false);
        }

        /// <summary>Job 34: a finished stage's award is received; the text page's link leads to the message center.</summary>
        [Fact]
        public void J34_ActivityCenter_ReceiveStageAwardAndFollowLink()
        {
            Server.User me = Me;
            lock (Server.NetServer.Gate)
            {
                me.Wins++;
            }
            long chips = me.Chips;
            string d = Dyn + "ActivityCenter(Clone)", stage = d + "/List_Type_Stage/Viewport/Content/";
            Click(Lobby + "goActivityCenter");
            Click(stage + "itemTemplate_0/BtnType/Btn_3");
            Frames.Expect(() => me.ClaimedActivitySteps.Contains("1:1") && me.Chips == chips + 1000, "the stage award never arrived");
            Shows(stage + "itemTemplate_2/BtnType/Btn_4"); // a received stage moves to the end
            Assert.True(UnityEngine.EventSystems.PointerInput.Click(m_game.Find(d + "/m_LeftContentView").transform.GetChild(1).gameObject));
            Sees(d + "/List_Type_Describe/m_DescText", "Your welcome gift waits in the message center.");
            Click(d + "/List_Type_Describe/m_ItemContent/m_DescribeItem(Clone)/m_leftBtn");
            Click(Dyn + "MessageCenter(Clone)/m_BtnClose");
            Shows(Dyn + "MessageCenter(Clone)", false);
            Click(d + "/m_BtnClose");
            Shows(d, false);
        }

        /// <summary>Job 43: the offline event's notice leads to the sign-up form; the typed form reaches the server. A form
        /// closed unsent opens empty again.</summary>
        [Fact]
        public void J43_OfflineActivity_SignUpForm()
        {
            string d = Dyn + "OfflineActivity(Clone)", form = Dyn + "OfflineActivityInfo(Clone)";
            Click(Lobby + "goBtnOfflineActivity");
            Sees(d + "/TextTime", "Every Saturday");
            Click(d + "/goParticipate");
            Type(form + "/InputName", "Ravi");
            Click(form + "/btnClose");
            Shows(form, false);
            Click(Lobby + "goBtnOfflineActivity");
            Click(d + "/goParticipate");
            Shows(form + "/InputName");
            Frames.Until(() => m_game.Find(form + "/InputName").GetComponent<InputField>().text == "");
            Assert.Equal("", m_game.Find(form + "/InputName").GetComponent<InputField>().text);
            Type(form + "/InputName", "Ravi Kumar");
            Type(form + "/InputPhoneNo", "5550123");
            Type(form + "/InputAdress", "Jakarta");
            Click(form + "/goSubmit");
            Frames.Expect(() => Me.OfflineSignUp != null, "the form never reached the server");
            Assert.Equal("Ravi Kumar|5550123|Jakarta", (string)Me.OfflineSignUp["name"] + "|" + Me.OfflineSignUp["tel"] + "|" + Me.OfflineSignUp["city"]);
            Shows(form + "/goSubmit", false);
            Click(form + "/btnClose");
            Shows(form, false);
            // Opened again, the notice is asked for anew and now offers to check the sent form.
            Click(Lobby + "goBtnOfflineActivity");
            Sees(d + "/TextHightLight", Language.Instance.getStringWithKey("OfflineActivity.CheckInfo"));
            Click(d + "/btnClose");
            Shows(d, false);
        }

        /// <summary>Job 45: music and sound switches flip the saved settings; the version button tells the version is the newest; switch account goes to Login.</summary>
        [Fact]
        public void J45_Settings_SwitchesVersionAndSwitchAccount()
        {
            string d = Dyn + "SettingCenter(Clone)";
            PlayerPrefsHelper prefs = PlayerPrefsHelper.GetInstance();
            bool music = prefs.GetBgMusicOpen(), sound = prefs.GetSoundsEffectOpen();
            Server.User me = Me;
            Click(Lobby + "goSetting");
            Click(d + "/goBgMusic");
            Frames.Expect(() => prefs.GetBgMusicOpen() != music, "music never switched");
            Click(d + "/goSoundEffect");
            Frames.Expect(() => prefs.GetSoundsEffectOpen() != sound, "sound never switched");
            Click(d + "/goBgMusic");
            Click(d + "/goSoundEffect");
            Frames.Expect(() => prefs.GetBgMusicOpen() == music && prefs.GetSoundsEffectOpen() == sound, "the switches never went back");
            // (a tip still showing from before takes no new one: TipsHelper shows one at a time)
            Frames.Expect(() => TipsHelper.Instance.tips == null, "an earlier tip never went");
            Click(d + "/goVersionUpdate");
            Frames.Expect(() => TipsHelper.Instance.tips != null, "the version tip never showed");
            Assert.Equal(Language.Instance.getStringWithKey("CommonTips.AlreadyNewrstVersion"), TipsHelper.Instance.tips.transform.Find("textContent").GetComponent<Text>().text);
            Click(d + "/goSwitchAccount");
            Shows(Game.GuestButton);
            Frames.Expect(() => !me.Online, "the server never heard the logout");
            m_game.Login();
            Assert.True(me.Online);
            Assert.Equal(me.Id, GlobalUserBaseInfo.GetInstance().GetUserInfo().userID);
        }

        /// <summary>Job 46: name and avatar edited in the personal center are stored by the server; the coin record lists the server's chip log.</summary>
        [Fact]
        public void J46_PersonalCenter_EditNameAvatarAndCoinRecord()
        {
            string d = Dyn + "PersonalCenter(Clone)";
            Server.User me = Me;
            Click(Lobby + "goPersonalCenter");
            Sees(d + "/userID", me.Id.ToString());
            Sees(d + "/CoinRecordList/CoinRecordTemplate(Clone)/Money_Middle/Text", Frames.OnServer(() => me.ChipLog[0]));
            Click(d + "/editorButtom");
            Type(d + "/userNameInput", "Ravi");
            Click(d + "/sex_NameEditorPanel/btnConfirm");
            Sees(d + "/userName", "Ravi");
            // The picker opens on the user's own avatar (an id of the client's avatars); another one is picked.
            string thrown = null;
            Action<string, string, LogType> log = (text, stack, type) => thrown = type == LogType.Exception ? text : thrown;
            Debug.MessageLogged += log;
            Click(d + "/userAvatarCamera");
            Debug.MessageLogged -= log;
            Assert.Null(thrown);
            int picked = me.ImageId % Server.ServerState.Avatars + 1;
            Click(d + "/avatars[" + (picked - 1) + "]");
            Click(d + "/AvatarSelectPanel/btnConfirm");
            Click(d + "/cancelButton");
            Frames.Expect(() => me.Name == "Ravi" && me.ImageId == picked, "the server never stored the name and avatar");
            Frames.Expect(() => GlobalUserBaseInfo.GetInstance().GetUserInfo().userName == "Ravi", "the model kept the old name");
            Shows(d, false);
            // Opened again, the center asks for the coin record anew and lists the newest line.
            m_game.Server.AddChips(me, 500, "table win");
            Click(Lobby + "goPersonalCenter");
            Sees(d + "/CoinRecordList/CoinRecordTemplate(Clone)/Money_Middle/Text", Frames.OnServer(() => me.ChipLog[0]));
            Click(d + "/cancelButton");
            Shows(d, false);
        }

        /// <summary>Job 47: the help from the settings shows its first page; a tab shows another; closing returns to the settings.</summary>
        [Fact]
        public void J47_HelpPop_TabsFromTheSettings()
        {
            string settings = Dyn + "SettingCenter(Clone)", d = Dyn + "HelpPopUp(Clone)";
            Click(Lobby + "goSetting");
            Click(settings + "/goLookHelp");
            Shows(d + "/goHelpChildContent[0]");
            Shows(d + "/goHelpChildContent[1]", false);
            Click(d + "/goHelpChilds[1]");
            Shows(d + "/goHelpChildContent[1]");
            Shows(d + "/goHelpChildContent[0]", false);
            Click(d + "/CloseTipBoxEvent");
            Shows(d, false);
            Click(settings + "/goCancle");
            Shows(settings, false);
        }

        /// <summary>Job 48: a level reached (the server's experience) is told by the hall; back from a table the Lobby pops it with its chips.</summary>
        [Fact]
        public void J48_LevelUpPop_AfterATable()
        {
            Server.User me = Me;
            int level;
            lock (Server.NetServer.Gate)
            {
                level = me.Level;
                m_game.Server.AddExp(me, Server.ServerState.ExpToReach(level + 1) - me.Exp);
            }
            Frames.Expect(() => GlobalUserBaseInfo.GetInstance().GetUpgradeState(), "the hall never told the level");
            Click(Lobby + "goLobby");
            Click(Dyn + "Room_List(Clone)/goTabOne");
            Click(Dyn + "Room_List(Clone)/m_arrTabBtnContent[0]/Room1/goTabOneChilds[0]");
            Shows("TableRoot/Layer_Root/Rummy_Layer_Root/Rummy_Panel/ButtonControl/btnMenu");
            Frames.Until(() => false, 2);
            Click("TableRoot/Layer_Root/Rummy_Layer_Root/Rummy_Panel/ButtonControl/btnMenu");
            Click("TableRoot/Layer_Root/Layer_Dynamic/MenuList(Clone)/goList[0]");
            // A round under way asks to confirm the drop first.
            if (Frames.Until(() => m_game.Find("TableRoot/Layer_Root/Layer_Dynamic/CommonPopUp(Clone)") != null || m_game.Find("TableRoot") == null) && m_game.Find("TableRoot") != null)
            {
                Click("TableRoot/Layer_Root/Layer_Dynamic/CommonPopUp(Clone)/Btns/btnleft");
            }
            Frames.Expect(() => m_game.Find(Game.LobbyPanel) != null && m_game.Find("TableRoot") == null, "the Lobby never came back", 20);
            Sees(Dyn + "UpgradePop_Up(Clone)/ChipsPanel", FormatUtility.GetFormatOmitChipsNum((ulong)(Server.ServerState.LevelUpChipsPerLevel * (level + 1)), true, 2));
            Assert.Equal(level + 1, Frames.OnServer(() => me.Level));
            Frames.Expect(() => GlobalUserBaseInfo.GetInstance().GetUserInfo().userLevel == level + 1, "the model kept the old level");
            Click(Dyn + "UpgradePop_Up(Clone)/btnClose");
            Shows(Dyn + "UpgradePop_Up(Clone)", false);
        }

        /// <summary>Job 50 (the end of job 9's pops): while the server's tutorial switch is on, the Lobby shows the newbie guide's mask once its pops are done.</summary>
        [Fact]
        public void J09_J50_NewbieGuideMask_EndsTheLobbyPops()
        {
            Assert.False(Me.GuideRewardTaken);
            Shows(Dyn + "Novice_Guide_Mask(Clone)");
            Assert.Equal(ENewGuideStage.PLAYNOW, NewGuideManager.GetInstance().nowGuideStage);
        }
    }
}
