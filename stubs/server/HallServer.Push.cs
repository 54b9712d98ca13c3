// Part of the game's server stand-in: the hall (DCenter) server's sign-in bookkeeping for the login jobs.
using System.Text;
using GG_HallCmd;
using GG_HallMsg;

namespace ObdaVel.Server
{
    public partial class HallServer
    {
        /// <summary>Whether the user has a hall session that logged in with its token.</summary>
        public bool IsOnline(uint userId)
        {
            lock (Gate)
            {
                return m_online.ContainsKey(userId);
            }
        }

        /// <summary>On a token login: when the same user already has another hall session, that one is told the account signed in elsewhere.</summary>
        private void _signedInElsewhere(NetConn newer)
        {
            NetConn older;
            if (m_online.TryGetValue(newer.User.Id, out older) && older != newer)
            {
                older.Notify(GG_EnumHallCmd.GG_CMD_PLAYER_LOGIN_ELSEWHERE, new GG_PlayerLoginElsewhereRequest { reason = 1, description = Encoding.UTF8.GetBytes("signed in on another device") });
                m_state.SignedInElsewhere.Add(newer.User.Id);
            }
        }
    }
}
