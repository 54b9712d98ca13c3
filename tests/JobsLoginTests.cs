using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.Unity;
using ObdaVel.DCenter;
using ObdaVel.GameCfg;
using ObdaVel.Public;
using ObdaVel.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// The sign-in jobs (4–8, 49): each leaves the Lobby by the game's own logout where it needs the Login scene,
    /// and ends in the Lobby as the guest again.
    /// </summary>
    [Collection("game")]
    public class JobsLoginTests
    {
        const string Panel = Game.LobbyPanel;
        const string FacebookButton = "LoginRoot/Layer_Root/LoginPanel/Login_Btn/Facebook";
        readonly Game m_game;

        public JobsLoginTests(Game game)
        {
            m_game = game;
        }

        Personal.UserBaseInfo Me => GlobalUserBaseInfo.GetInstance().GetUserInfo();

        string LobbyText(string name) => m_game.Find(Panel + "/" + name).GetComponent<Text>().text;

        /// <summary>Settings → Switch account: back to the Login scene with its buttons.</summary>
        void Logout()
        {
            m_game.Click(Panel + "/goSetting");
            // The settings panel wires itself up in its first frames, as it opens on screen.
            Frames.Run(10);
            m_game.Click("LobbyRoot/Layer_Root/Layer_Dynamic/SettingCenter(Clone)/goSwitchAccount");
            Assert.True(Frames.Until(() => m_game.Find(Game.GuestButton) != null && m_game.Find(Panel) == null), "the login buttons never showed after the logout");
        }

        static CommonPopView Popup()
        {
            CommonPopView pop = null;
            Assert.True(Frames.Until(() => (pop = UnityEngine.Object.FindObjectsOfType<CommonPopView>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null), "no popup showed");
            return pop;
        }

        static bool PopupOpen() => UnityEngine.Object.FindObjectsOfType<CommonPopView>().Any(p => p.gameObject.activeInHierarchy);

        /// <summary>Job 4 (and 49's logout): the Facebook button signs in the local test user, whom the lobby then shows.</summary>
        [Fact]
        public void FacebookLoginSignsInTheFacebookUser()
        {
            Logout();
            m_game.Click(FacebookButton);
            Assert.True(Frames.Until(() => m_game.Find(Panel) != null, 20), "the Lobby never showed after the Facebook login");
            Server.User user = m_game.Server.FindById(Me.userID);
            Assert.Equal(3, user.Type);
            Assert.Equal(FB.TestUserId, user.Account);
            Assert.Equal(FB.TestUserName, LobbyText("textMyselfName"));
            Assert.Equal(UserAccountType.USER_TYPE_FACEBOOK, AutoLoginCommit.GetInstance().GetAutoLoginType());

            Logout();
            Assert.False(FB.IsLoggedIn);
            Assert.Equal(UserAccountType.USER_TYPE_INVALID, AutoLoginCommit.GetInstance().GetAutoLoginType());
            m_game.Login();
            Assert.Equal(1, m_game.Server.FindById(Me.userID).Type);
        }

        /// <summary>
        /// Job 5, and 49's "login elsewhere": the phone's next start (the player on a copy of this data) signs the saved guest
        /// in by itself; the hall then tells this older session, which goes back to Login with the notice.
        /// </summary>
        [Fact]
        public void NextStartLogsInByItselfAndTheOlderSessionIsSentToLogin()
        {
            Assert.Equal(UserAccountType.USER_TYPE_VISITOR, AutoLoginCommit.GetInstance().GetAutoLoginType());
            uint me = Me.userID;
            string name = Me.userName;
            string data = Path.Combine(Path.GetTempPath(), "obdavel-next-start-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Application.DataDir, "*", SearchOption.AllDirectories))
            {
                string copy = data + file.Substring(Application.DataDir.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.EnvironmentVariables["OBDAVEL_DATA_DIR"] = data;
            StringBuilder screen = new StringBuilder();
            bool inLobby = false;
            using (Process next = Process.Start(start))
            {
                next.OutputDataReceived += (s, e) =>
                {
                    lock (screen)
                    {
                        screen.AppendLine(e.Data);
                        inLobby |= e.Data != null && e.Data.Contains("textMyselfName  \"" + name + "\"");
                    }
                };
                next.BeginOutputReadLine();
                next.BeginErrorReadLine();
                try
                {
                    // No click: the Lobby shows this guest. Meanwhile this session keeps running. (The wait holds the
                    // server's lock, which the next start's requests need: it neither sleeps nor reads the whole screen.)
                    Stopwatch asked = Stopwatch.StartNew();
                    Assert.True(Frames.Until(() =>
                    {
                        if (asked.ElapsedMilliseconds >= 200)
                        {
                            next.StandardInput.WriteLine("tree");
                            asked.Restart();
                        }
                        lock (screen) return inLobby;
                    }, 40), "the next start never reached the Lobby by itself");
                    lock (screen) Assert.DoesNotContain("clicked", screen.ToString());

                    Assert.True(Frames.Until(() => m_game.Find(Game.GuestButton) != null, 20), "this session was not sent back to Login");
                    Assert.True(Frames.OnServer(() => m_game.Server.SignedInElsewhere.Contains(me)));
                    Assert.Equal(Language.Instance.getStringWithKey("CommonPopView.commonAccountLoginRepeatTips"), Popup().textContext.text);
                    PointerInput.Click(Popup().goCancleHelpPop);
                    Assert.True(Frames.Until(() => !PopupOpen()));
                }
                finally
                {
                    next.StandardInput.WriteLine("quit");
                    if (!next.WaitForExit(10000))
                    {
                        next.Kill();
                    }
                }
            }
            Directory.Delete(data, true);
            m_game.Login();
            Assert.Equal(me, Me.userID);
        }

        /// <summary>Job 6: after the login the hall accepted the token (header result 0) and holds this user's session.</summary>
        [Fact]
        public void HallAcceptsTheLoginToken()
        {
            // The hall session opens once the game config named the hall, so it may still be on its way.
            Assert.True(Frames.Until(() => DCenterService.GetInstance().IsTokenAccepted), "the hall never accepted the token");
            Assert.True(ServerHost.Hall.IsOnline(Me.userID));
        }

        /// <summary>Job 7: a login reply with code 1 shows the server's maintenance notice; its OK button brings the buttons back.</summary>
        [Fact]
        public void MaintenanceReplyShowsTheStopServiceNotice()
        {
            Logout();
            const string notice = "Down for maintenance until 10:00";
            // As the server's start takes it (its fourth argument); the fixture's server runs already.
            ObdaVel.Server.Program.Settings(m_game.Server, new[] { "", "", "", notice });
            try
            {
                m_game.Click(Game.GuestButton);
                CommonPopView pop = Popup();
                Assert.Equal(notice, pop.textContext.text);
                Assert.Equal("OK", pop.text_MiddleBtn.text);
                PointerInput.Click(pop.btnMiddle.gameObject);
                Assert.True(Frames.Until(() => m_game.Find(Game.GuestButton) != null && !PopupOpen()));
            }
            finally
            {
                m_game.Server.MaintenanceMessage = null;
            }
            m_game.Login();
        }

        /// <summary>
        /// Job 7: while the domains are down the login tries each in turn, then asks php_backup_host for the
        /// disaster-recovery host, logs in there and keeps it as the domain to use.
        /// </summary>
        [Fact]
        public void DomainsDownLeadToTheDisasterRecoveryHost()
        {
            Logout();
            int before = m_game.Server.LoginPaths.Count, lookups = m_game.Server.BackupLookups;
            m_game.Server.DomainsDown = true;
            try
            {
                m_game.Click(Game.GuestButton);
                Assert.True(Frames.Until(() => m_game.Find(Panel) != null, 60), "the Lobby never showed after the recovery");
            }
            finally
            {
                m_game.Server.DomainsDown = false;
            }
            Assert.Equal(lookups + 1, m_game.Server.BackupLookups);
            string[] paths = m_game.Server.LoginPaths.Skip(before).ToArray();
            Assert.True(paths.Length >= 5, "each of the domains is tried: " + string.Join(" ", paths));
            Assert.All(paths.Take(paths.Length - 1), p => Assert.Equal("/api/index.php", p));
            Assert.Equal("/dr/api/index.php", paths.Last());
            Assert.EndsWith("/dr", MainConfig.Instance.GetLastUsedPhpDomain());
        }

        /// <summary>Job 8: a login reply naming a new version shows the update notice; "later" goes on to the Lobby.</summary>
        [Fact]
        public void NewVersionNoticeThenLaterContinuesToTheLobby()
        {
            UpdateVersionInfo info = GlobalUpdateInfo.Instance.GetUpdateUserInfo();
            UpdateType installedType = info.updateType;
            string installed = info.Version;
            Logout();
            // As the server's start takes them (its fifth and sixth arguments); the fixture's server runs already.
            ObdaVel.Server.Program.Settings(m_game.Server, new[] { "", "", "", "", "1.1.0", "New tables" });
            VersionUpdateView view = null;
            try
            {
                m_game.Click(Game.GuestButton);
                Assert.True(Frames.Until(() => (view = UnityEngine.Object.FindObjectsOfType<VersionUpdateView>().FirstOrDefault(v => v.gameObject.activeInHierarchy)) != null), "no update notice");
            }
            finally
            {
                m_game.Server.NewVersion = null;
            }
            Assert.Equal("Version:1.1.0", view.textVersion.text);
            Assert.Contains("New tables", view.textDescribe.text);
            Assert.Null(m_game.Find(Panel));
            Frames.Run(10);
            PointerInput.Click(view.goLeftBtn);
            Assert.True(Frames.Until(() => m_game.Find(Panel) != null, 20), "the Lobby never showed after closing the notice");
            // The client keeps the notice's version until it restarts: later tests meet the installed one again.
            info = GlobalUpdateInfo.Instance.GetUpdateUserInfo();
            info.updateType = installedType;
            info.Version = installed;
        }

        /// <summary>Job 49: the hall's chips push (2009) crosses from the Main context to the lobby's chips text.</summary>
        [Fact]
        public void HallChipsPushUpdatesTheLobby()
        {
            Server.User user = m_game.Server.FindById(Me.userID);
            string before = LobbyText("textMyselfChips");
            foreach (long delta in new long[] { 1000000, -1000000 })
            {
                long chips = user.Chips + delta;
                m_game.Server.AddChips(user, delta, "test");
                Assert.True(Frames.Until(() => Me.userTotalChips == (ulong)chips), "the chips push never reached the model");
                Assert.Equal(FormatUtility.GetFormatOmitChipsNum((ulong)chips, true, 2), LobbyText("textMyselfChips"));
                Assert.True(delta < 0 || LobbyText("textMyselfChips") != before);
            }
        }

        /// <summary>Job 49's network loss at the login: no request goes out, the disconnect notice shows, the buttons stay.</summary>
        [Fact]
        public void NetworkLossAtLoginShowsTheDisconnectNotice()
        {
            Logout();
            int before = m_game.Server.LoginPaths.Count;
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                m_game.Click(Game.GuestButton);
                CommonPopView pop = Popup();
                Assert.Equal(Language.Instance.getStringWithKey("CommonPopView.ConnectionTimeOut"), pop.textContext.text);
                PointerInput.Click(pop.goCancleHelpPop);
                Assert.True(Frames.Until(() => m_game.Find(Game.GuestButton) != null && !PopupOpen()));
                Assert.Equal(before, m_game.Server.LoginPaths.Count);
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            m_game.Login();
        }

        /// <summary>Guest login with the storage permission refused: the tip, and no login is sent.</summary>
        [Fact]
        public void GuestLoginWithoutStoragePermissionShowsTheTip()
        {
            Logout();
            int before = m_game.Server.LoginPaths.Count;
            AndroidDevice.PermissionGranted = false;
            try
            {
                m_game.Click(Game.GuestButton);
                string text = Language.Instance.getStringWithKey("CommonTips.UserLoginPermissionFailed");
                Assert.True(Frames.Until(() => UnityEngine.Object.FindObjectsOfType<CommonTips>().Any(t => t.gameObject.activeInHierarchy && t.textContent.text == text)), "no permission tip");
                Frames.Run(30);
                Assert.Equal(before, m_game.Server.LoginPaths.Count);
                Assert.NotNull(m_game.Find(Game.GuestButton));
            }
            finally
            {
                AndroidDevice.PermissionGranted = true;
            }
            m_game.Login();
        }
    }
}
