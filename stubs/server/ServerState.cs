// Part of the game's server stand-in: the in-memory state that the HTTP API, the hall and the table share.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public partial class User
    {
        public uint Id;
        public int Type;
        public string Account;
        public string Name;
        public string Token;
        public long Chips;
        public int Sex;
        public int ImageId;
        public string HeadUrl = "";
        public long Exp;
        /// <summary>Rounds won and lost, the biggest win, and the table the user sits at (0: none); the table keeps them.</summary>
        public int Wins, Losses;
        public long MaxWin;
        public int RoomId;
        public long RoomBlind;
        public bool Online;
        public DateTime Created;

        /// <summary>The day the daily values belong to (UTC date), rolled by ServerState.</summary>
        public DateTime Day;
        public long ChipsAtDayStart;
        public int LoginAwardStep;
        public DateTime LoginAwardReadyAt;
        public bool LoginAwardFirst;
        public readonly HashSet<DateTime> SignedDays = new HashSet<DateTime>();
        public readonly HashSet<int> RegisterDaysClaimed = new HashSet<int>();
        public bool InitialRewardTaken, GuideRewardTaken, FirstPayRewardTaken;
        public int GuideStep;
        public DateTime BankruptAt;
        public readonly HashSet<uint> Friends = new HashSet<uint>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly List<FeedbackEntry> Feedbacks = new List<FeedbackEntry>();
        public readonly List<OwnedGift> Gifts = new List<OwnedGift>();
        public readonly HashSet<string> ClaimedActivitySteps = new HashSet<string>();
        public readonly HashSet<int> SeenActivities = new HashSet<int>();
        public readonly HashSet<string> UsedCdKeys = new HashSet<string>();
        /// <summary>The offline event's sign-up form (name, tel, city, fb), null until filled.</summary>
        public JObject OfflineSignUp;
        /// <summary>Diamond-winner tokens spent, and the exchanges made (what, tokens, when).</summary>
        public int DiamondSpent;
        public readonly List<Tuple<string, int, DateTime>> DiamondExchanges = new List<Tuple<string, int, DateTime>>();
        /// <summary>Chip changes made through the API, newest first ("time +n reason").</summary>
        public readonly List<string> ChipLog = new List<string>();

        public int Level { get { int level = 1; while (Exp >= ServerState.ExpToReach(level + 1)) level++; return level; } }
    }

    public class Message
    {
        public int Id;
        /// <summary>1: system message, 3: friend message.</summary>
        public int Type;
        public string Title, Content;
        public DateTime Time;
        public int Status;
        /// <summary>0: no award, 1: award waiting, 2: award taken.</summary>
        public int AwardStatus;
        public long AwardChips;
        public uint FromUser;
    }

    public class FeedbackEntry
    {
        public int Type;
        public string Content, Image;
        public DateTime Time;
    }

    public class OwnedGift
    {
        public int GiftId;
        public int Count;
        public DateTime BuyTime;
        /// <summary>DateTime.MaxValue: never ends.</summary>
        public DateTime DueTime;
        public bool Showing;
    }

    public class Order
    {
        public string Id;
        public uint UserId;
        public int GoodsId;
        public string Price;
        public long Chips;
        public DateTime Time;
        public bool Paid;
    }

    public partial class ServerState
    {
        // One lock for the whole stand-in: the hall and the table work under NetServer.Gate too.
        private readonly object m_lock = NetServer.Gate;
        private readonly Dictionary<uint, User> m_users = new Dictionary<uint, User>();
        private readonly List<Order> m_orders = new List<Order>();
        private uint m_nextUserId = 10001;
        private int m_nextMessageId = 1;
        private int m_nextOrderId = 1;

        /// <summary>Where the hall and the table listen ("ip:port"), named in the login replies.</summary>
        public string HallHost = "127.0.0.1:18081";
        public string TableHost = "127.0.0.1:18082";

        /// <summary>Raised (under the lock) when the API changes a user's chips; the host passes it on to the hall.</summary>
        public event Action<User> ChipsChanged;

        public const long StartChips = 20000;
        /// <summary>The client's own avatars (image ids 1..Avatars, the personal center's picker); a new user gets one of them.</summary>
        public const int Avatars = 9;

        /// <summary>Total experience a user needs to reach a level.</summary>
        public static long ExpToReach(int level)
        {
            return 100L * level * (level - 1);
        }

        /// <summary>The caller of an API request: its user_id, when the token matches.</summary>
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
                if (!m_users.TryGetValue(id, out user) || Uri.UnescapeDataString((string)request["token"] ?? "") != user.Token)
                {
                    return null;
                }
                RollDay(user);
                return user;
            }
        }

        public User FindById(uint id)
        {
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
                return m_users.Values.FirstOrDefault(u => u.Token == token);
            }
        }

        public List<User> Users()
        {
            lock (m_lock)
            {
                return m_users.Values.ToList();
            }
        }

        /// <summary>The user of that account and type, made on first login.</summary>
        public User Login(int type, string account, string name, long startChips)
        {
            lock (m_lock)
            {
                User user = m_users.Values.FirstOrDefault(u => u.Type == type && u.Account == account);
                if (user == null)
                {
                    user = new User { Id = m_nextUserId++, Type = type, Account = account, Name = name, Chips = startChips, Created = DateTime.UtcNow };
                    user.Token = Guid.NewGuid().ToString("N");
                    user.ImageId = (int)(user.Id % Avatars) + 1;
                    m_users[user.Id] = user;
                    AddMessage(user, 1, "Welcome", "Welcome to the table! Here is a gift to start with.", 5000, 0);
                }
                user.Online = true;
                RollDay(user);
                return user;
            }
        }

        /// <summary>Starts a new day's daily values when the date changed since the user's last call.</summary>
        public void RollDay(User user)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (user.Day == today)
            {
                return;
            }
            user.Day = today;
            user.ChipsAtDayStart = user.Chips;
            user.LoginAwardStep = 1;
            user.LoginAwardReadyAt = DateTime.UtcNow;
            user.LoginAwardFirst = true;
        }

        public void AddChips(User user, long delta, string reason)
        {
            lock (m_lock)
            {
                user.Chips += delta;
                user.ChipLog.Insert(0, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") + " " + (delta >= 0 ? "+" : "") + delta + " " + reason);
                ChipsChanged?.Invoke(user);
            }
        }

        public Message AddMessage(User to, int type, string title, string content, long awardChips, uint from)
        {
            lock (m_lock)
            {
                Message msg = new Message { Id = m_nextMessageId++, Type = type, Title = title, Content = content, Time = DateTime.UtcNow, AwardChips = awardChips, AwardStatus = awardChips > 0 ? 1 : 0, FromUser = from };
                to.Messages.Add(msg);
                return msg;
            }
        }

        /// <summary>A pre-order: recorded unpaid. Only MarkOrderPaid makes it paid.</summary>
        public Order AddOrder(User user, int goodsId, string price, long chips)
        {
            lock (m_lock)
            {
                Order order = new Order { Id = "SO" + (m_nextOrderId++).ToString("D8"), UserId = user.Id, GoodsId = goodsId, Price = price, Chips = chips, Time = DateTime.UtcNow };
                m_orders.Add(order);
                return order;
            }
        }

        public List<Order> Orders(User user)
        {
            lock (m_lock)
            {
                return m_orders.Where(o => o.UserId == user.Id).ToList();
            }
        }

        /// <summary>For tests only: marks a pre-order paid and credits its chips. False when unknown or already paid.</summary>
        public bool MarkOrderPaid(string orderId)
        {
            lock (m_lock)
            {
                Order order = m_orders.FirstOrDefault(o => o.Id == orderId);
                User user = order == null ? null : FindById(order.UserId);
                if (order == null || order.Paid || user == null)
                {
                    return false;
                }
                order.Paid = true;
                AddChips(user, order.Chips, "purchase " + order.Id);
                OrderPaid?.Invoke(user, order);
                return true;
            }
        }

        public bool HasPaid(User user)
        {
            lock (m_lock)
            {
                return m_orders.Any(o => o.UserId == user.Id && o.Paid);
            }
        }
    }
}
