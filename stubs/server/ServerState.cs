// Part of the game's server stand-in: the in-memory state that the HTTP API, the hall and the table share.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public class User
    {
        public uint Id;
        public int Type;
        public string Account;
        public string Name;
        public string Token;
        public long Chips;
    }

    public class ServerState
    {
        private readonly object m_lock = new object();
        private readonly Dictionary<uint, User> m_users = new Dictionary<uint, User>();
        private uint m_nextUserId = 10001;

        /// <summary>Where the hall and the table listen ("ip:port"), named in the login replies.</summary>
        public string HallHost = "127.0.0.1:18081";
        public string TableHost = "127.0.0.1:18082";

        public User FindUser(JObject request)
        {
            uint id;
            if (!uint.TryParse((string)request["user_id"], out id))
            {
                return null;
            }
            lock (m_lock)
            {
                User user;
                return m_users.TryGetValue(id, out user) ? user : null;
            }
        }

        public User FindByToken(string token)
        {
            lock (m_lock)
            {
                foreach (User user in m_users.Values)
                {
                    if (user.Token == token)
                    {
                        return user;
                    }
                }
                return null;
            }
        }

        /// <summary>The user of that account and type, made on first login.</summary>
        public User Login(int type, string account, string name, long startChips)
        {
            lock (m_lock)
            {
                foreach (User known in m_users.Values)
                {
                    if (known.Type == type && known.Account == account)
                    {
                        return known;
                    }
                }
                User user = new User { Id = m_nextUserId++, Type = type, Account = account, Name = name, Chips = startChips };
                user.Token = System.Guid.NewGuid().ToString("N");
                m_users[user.Id] = user;
                return user;
            }
        }
    }
}
