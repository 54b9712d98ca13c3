using ObdaVel.Personal;
using ObdaVel.Public;
using Xunit;

namespace ObdaVel.Tests
{
    [Collection("game")]
    public class BootTests
    {
        private readonly Game m_game;

        public BootTests(Game game)
        {
            m_game = game;
        }

        /// <summary>
        /// Job 1 and 3: from MainRoot through the Login scene, the guest button logs in against the server stand-in,
        /// and the Lobby shows the player's name and chips from the login reply. The Lobby's panel is the prefab
        /// LobbyRoot loads, carrying its view, which the Lobby's context mediates.
        /// </summary>
        [Fact]
        public void GuestLoginReachesTheLobbyWithTheServersUser()
        {
            UserBaseInfo me = GlobalUserBaseInfo.GetInstance().GetUserInfo();
            Server.User user = m_game.Server.FindById(me.userID);
            Assert.NotNull(user);
            Assert.Equal(user.Name, me.userName);
            Assert.Equal((ulong)user.Chips, me.userTotalChips);
            Assert.Equal(user.Name, m_game.Find(Game.LobbyPanel + "/textMyselfName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Same(m_game.Find(Game.LobbyPanel).GetComponent<LobbyView>(), m_game.Find(Game.LobbyPanel).GetComponents<LobbyMediator>()[0].m_view);
        }
    }
}
