// Part of the game's server stand-in: what the store keeps beside the orders (where a pre-order was placed from) and the notice of a paid order.
using System;
using System.Collections.Generic;

namespace ObdaVel.Server
{
    public partial class ServerState
    {
        private readonly Dictionary<string, string> m_orderSources = new Dictionary<string, string>();

        /// <summary>Raised (under the lock) once MarkOrderPaid made an order paid and credited it; the hall tells the player.</summary>
        public event Action<User, Order> OrderPaid;

        /// <summary>The pre-order's "source": "0" the store, "1" the bankrupt offer.</summary>
        public void SetOrderSource(Order order, string source)
        {
            lock (m_lock)
            {
                m_orderSources[order.Id] = source;
            }
        }

        public string OrderSource(Order order)
        {
            lock (m_lock)
            {
                string source;
                return m_orderSources.TryGetValue(order.Id, out source) ? source : "0";
            }
        }
    }
}
