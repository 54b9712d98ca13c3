// Part of the game's server stand-in: the hall's store notices: a paid purchase (USER_COMM_NOTIFY, store-buy type) and a
// player's bankruptcy (USER_BANKRUPT), which opens the client's bankrupt offer.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GG_HallCmd;
using GG_HallMsg;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public partial class HallServer
    {
        /// <summary>The client's UserCommonMsgNotifyType.USER_STORE_BUY_RETURN_NOTIFY.</summary>
        private const int StoreBuyNotify = 11;

        /// <summary>The players whose chips are below the smallest table's minimum carry, and how often they fell there.</summary>
        private readonly Dictionary<uint, int> m_bankruptTimes = new Dictionary<uint, int>();
        private readonly HashSet<uint> m_bankrupt = new HashSet<uint>();

        private void HookStore(ServerState state)
        {
            state.OrderPaid += NotifyStoreBuy;
            state.ChipsChanged += NotifyBankrupt;
        }

        /// <summary>On ServerState.ChipsChanged: a player whose chips just fell below the smallest table's minimum carry is
        /// told he is bankrupt (this stand-in gives no relief chips, so the client offers its bankrupt discount).</summary>
        public void NotifyBankrupt(User user)
        {
            bool below = user.Chips < NetRooms.MinCarry(NetRooms.Blinds[0]);
            if (!below || m_bankrupt.Contains(user.Id))
            {
                if (!below)
                {
                    m_bankrupt.Remove(user.Id);
                }
                return;
            }
            m_bankrupt.Add(user.Id);
            int times;
            m_bankruptTimes[user.Id] = m_bankruptTimes.TryGetValue(user.Id, out times) ? times + 1 : 1;
            NetConn conn;
            if (m_online.TryGetValue(user.Id, out conn))
            {
                conn.Notify(GG_EnumHallCmd.GG_CMD_USER_BANKRUPT, new GG_UserBankruptRequest { bankruptTimes = m_bankruptTimes[user.Id], reliefChips = 0, awardTimes = 0 });
            }
        }

        /// <summary>On ServerState.OrderPaid: the tip text, where it was bought (a bankrupt offer's item and whether the offer is used up) and whether it was the first purchase.</summary>
        public void NotifyStoreBuy(User user, Order order)
        {
            NetConn conn;
            if (!m_online.TryGetValue(user.Id, out conn))
            {
                return;
            }
            string source = m_state.OrderSource(order);
            JObject msg = new JObject { ["msg"] = "You got " + order.Chips + " chips.", ["source"] = source, ["is_first_pay"] = m_state.Orders(user).Count(o => o.Paid) == 1 ? 1 : 0 };
            if (source == "1")
            {
                int[] offer = HttpApi.BankruptOffer(order.GoodsId);
                msg["mcht"] = HttpApi.MerchantOf(order.GoodsId);
                msg["bankrupt"] = new JObject
                {
                    ["position"] = System.Array.IndexOf(offer, order.GoodsId),
                    ["finish"] = offer.All(id => m_state.Orders(user).Any(o => o.Paid && o.GoodsId == id && o.Time >= user.BankruptAt)) ? 1 : 0,
                };
            }
            byte[] data = Encoding.UTF8.GetBytes(new JObject { ["msg"] = msg }.ToString(Newtonsoft.Json.Formatting.None));
            conn.Notify(GG_EnumHallCmd.GG_CMD_USER_COMM_NOTIFY, new GG_UserCommNotifyRequest { notifyMsgType = StoreBuyNotify, notifyData = data });
        }
    }
}
