// Part of the game's server stand-in: what the hall and the table heard, and the table's turn, as the tests read them;
// the table's bots, as the API answers for them.
using System.Collections.Generic;
using System.Linq;
using GG_GameMsg;

namespace ObdaVel.Server
{
    public partial class ServerState
    {
        private readonly List<KeyValuePair<uint, int>> m_socketRequests = new List<KeyValuePair<uint, int>>();

        /// <summary>The player (or bot seat id) whose turn it is at the table that moved last; 0 between rounds.</summary>
        public uint TableTurn;

        /// <summary>A bot seated at that room's table, as an account (its seat's id, name and chips; set by the table); null when none.</summary>
        public System.Func<int, uint, User> SeatedBot = (room, id) => null;

        /// <summary>For tests only: the 13 cards the next deal gives that player, taken out of the deck first.</summary>
        public readonly Dictionary<uint, List<GG_PokerCard>> NextHands = new Dictionary<uint, List<GG_PokerCard>>();

        /// <summary>Notes a socket request (its command number) the hall or the table received from a player.</summary>
        public void Heard(User user, int cmd)
        {
            lock (m_lock)
            {
                m_socketRequests.Add(new KeyValuePair<uint, int>(user == null ? 0 : user.Id, cmd));
            }
        }

        /// <summary>How many requests of that command the player has sent to the hall or the table.</summary>
        public int HeardCount(uint userId, System.Enum cmd)
        {
            lock (m_lock)
            {
                return m_socketRequests.Count(r => r.Key == userId && r.Value == System.Convert.ToInt32(cmd));
            }
        }
    }
}
