// Part of the game's server stand-in: experience and levels. A round played earns experience; a new level pays
// chips, and the hall tells the player (GG_CMD_PLAYER_UPGRADE), whose client shows its level-up pop.
using System;
using GG_HallCmd;
using GG_HallMsg;

namespace ObdaVel.Server
{
    public partial class ServerState
    {
        public const long ExpPerRound = 100, ExpPerWin = 200, LevelUpChipsPerLevel = 1000;

        /// <summary>Raised (under the lock) when a user reaches a new level: the user, the level, the chips it paid.</summary>
        public event Action<User, int, long> LevelUp;

        /// <summary>Adds experience; each level reached pays LevelUpChipsPerLevel times the level.</summary>
        public void AddExp(User user, long exp)
        {
            lock (m_lock)
            {
                int before = user.Level;
                user.Exp += exp;
                for (int level = before + 1; level <= user.Level; level++)
                {
                    AddChips(user, LevelUpChipsPerLevel * level, "level " + level);
                    LevelUp?.Invoke(user, level, LevelUpChipsPerLevel * level);
                }
            }
        }
    }

    public partial class HallServer
    {
        private void HookSocial(ServerState state)
        {
            state.LevelUp += NotifyUpgrade;
        }

        /// <summary>Tells the player's hall session its new level, its experience within it, and the chips paid.</summary>
        public void NotifyUpgrade(User user, int level, long award)
        {
            NetConn conn;
            if (m_online.TryGetValue(user.Id, out conn))
            {
                conn.Notify(GG_EnumHallCmd.GG_CMD_PLAYER_UPGRADE, new GG_PlayerUpgradeRequest
                {
                    userId = (int)user.Id, newLevel = level, currentExp = user.Exp - ServerState.ExpToReach(level),
                    upgradeExp = ServerState.ExpToReach(level + 1) - ServerState.ExpToReach(level), awardChips = award,
                });
            }
        }
    }
}
