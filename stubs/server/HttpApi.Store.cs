// Stand-in for the game's HTTP API server (not available here): gift store and bag, the first-pay package and
// the pay API (channels, chip goods, orders, bankrupt offer). Billing answers unpaid: a pre-order is recorded
// unpaid and only a test's own ServerState.MarkOrderPaid makes it paid.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public partial class HttpApi
    {
        private class Gift
        {
            public int Id;
            public string Name, Tab;
            public long DayPrice;
        }

        private class Goods
        {
            public int Id;
            public int Merchant, PayType;
            public string Price, Unit;
            public long Chips;
        }

        private static readonly Gift[] Gifts =
        {
            new Gift { Id = 1, Name = "Rose", Tab = "Love", DayPrice = 100 },
            new Gift { Id = 2, Name = "Beer", Tab = "Fun", DayPrice = 200 },
            new Gift { Id = 3, Name = "Crown", Tab = "Luxury", DayPrice = 5000 },
            new Gift { Id = 4, Name = "Sports car", Tab = "Luxury", DayPrice = 20000 },
        };
        /// <summary>The days a gift can be bought for (-1: for good), and the price in days of use.</summary>
        private static readonly int[] GiftDays = { 1, 7, 30, -1 };
        private static readonly int[] GiftDaysPrice = { 1, 6, 25, 100 };

        private static readonly Goods[] ChipGoods =
        {
            new Goods { Id = 1, Merchant = 0, PayType = 0, Price = "80", Unit = "Rs.", Chips = 50000 },
            new Goods { Id = 2, Merchant = 0, PayType = 0, Price = "400", Unit = "Rs.", Chips = 300000 },
            new Goods { Id = 3, Merchant = 0, PayType = 0, Price = "800", Unit = "Rs.", Chips = 700000 },
            new Goods { Id = 11, Merchant = 34, PayType = 1, Price = "30", Unit = "Rs.", Chips = 30000 },
            new Goods { Id = 12, Merchant = 34, PayType = 1, Price = "60", Unit = "Rs.", Chips = 65000 },
        };
        private const long FirstPayChips = 100000;
        /// <summary>The first-pay package's worth in the client's currency (Rs.): its chips, and its gifts (gift id, days, worth).</summary>
        private const int FirstPayValue = 100;
        private static readonly Tuple<int, int, int>[] FirstPayGifts = { Tuple.Create(1, 7, 30), Tuple.Create(3, 1, 50) };
        private const int BankruptOfferSeconds = 3600;
        private const int BankruptDiscount = 50;

        private void RegisterStoreHandlers()
        {
            On("Gift", "gift", _gift);
            On("Gift", "gift ", _gift);
            On("Gift", "getgiftsdiscount", (u, p, r) => new JObject { ["list"] = new JArray(Gifts.Select(g => new JObject { ["gift_id"] = g.Id, ["Buydiscount"] = 0 })) });
            On("Package", "firstRecharge", _firstPay);
            OnPay("getOldChannelList", "goods", (u, p, r) => new JArray(ChipGoods.Select(g => g.Merchant).Distinct().Select(m => new JObject
            {
                ["pay_id"] = m, ["pay_type"] = ChipGoods.First(g => g.Merchant == m).PayType, ["goods_type"] = 1, ["pay_name"] = m == 0 ? "Google Play" : "SMS",
                ["image_id"] = MerchantImage(m), ["has_discount"] = 0, ["model_type"] = 0, ["ac_code"] = 0, ["ac_code2"] = 0, ["ac_url"] = "",
            })));
            OnPay("getOldChipsShopList", "goods", (u, p, r) => new JArray(ChipGoods.Select(g => _goods(g, Need(u), 0))));
            OnPay("getOrderInfoByUserIdNew", "order", (u, p, r) => new JArray(State.Orders(Need(u)).Where(o => o.Paid).OrderByDescending(o => o.Time).Select(o => new JObject
            {
                ["goods_id"] = o.GoodsId, ["goods_price"] = o.Price, ["buy_name"] = o.Chips + " chips", ["buy_discount"] = 0, ["buy_time"] = TimeText(o.Time), ["image_id"] = MerchantImage(MerchantOf(o.GoodsId)), ["goods_type"] = 1,
            })));
            OnPay("insertOldPreOrder", "order", _preOrder);
            OnPay("bankrupt", "bankrupt", _bankrupt);
        }

        /// <summary>The client's icon id of a merchant: 1 Google Play, 340..390 the Fortumo carriers 34..39.</summary>
        private static int MerchantImage(int merchant)
        {
            return merchant == 0 ? 1 : merchant * 10;
        }

        public static int MerchantOf(int goodsId)
        {
            return ChipGoods.First(g => g.Id == goodsId).Merchant;
        }

        /// <summary>The goods of the bankrupt offer that holds that goods: its merchant's first two.</summary>
        public static int[] BankruptOffer(int goodsId)
        {
            return ChipGoods.Where(g => g.Merchant == MerchantOf(goodsId)).Take(2).Select(g => g.Id).ToArray();
        }

        private JObject _goods(Goods g, User u, int discount)
        {
            return new JObject
            {
                ["goods_id"] = g.Id, ["goods_type"] = 1, ["by_channel"] = 0, ["by_merchant"] = g.Merchant, ["pay_type"] = g.PayType, ["goods_price"] = g.Price,
                ["buy_discount"] = discount, ["chips_num"] = g.Chips, ["image_id"] = 1000 + Array.IndexOf(ChipGoods, g), ["marketProductID"] = "chips_" + g.Id, ["unit"] = g.Unit,
                ["is_firstpay"] = State.HasPaid(u) ? 0 : 1, ["serviceId"] = g.PayType == 1 ? "service_" + g.Id : "", ["secret"] = "",
            };
        }

        // Gift/gift: the store list, act=buy, and the bag: act=userGifts, act=show, act=sale.
        private JToken _gift(User u, JObject p, JObject request)
        {
            Need(u);
            switch (Str(p, "act"))
            {
                case "":
                    return new JObject { ["column_order"] = new JArray(Gifts.Select(g => g.Tab).Distinct()), ["list"] = new JArray(Gifts.Select(g => _giftInfo(g, null))) };
                case "buy":
                    return _buyGift(u, p);
                case "userGifts":
                    {
                        User owner = State.FindById((uint)Num(p, "player_id")) ?? u;
                        owner.Gifts.RemoveAll(o => o.DueTime <= DateTime.UtcNow);
                        return new JObject { ["list"] = new JArray(owner.Gifts.Select(o => _giftInfo(Gifts.First(g => g.Id == o.GiftId), o))) };
                    }
                case "show":
                    {
                        OwnedGift owned = u.Gifts.FirstOrDefault(o => o.GiftId == Num(p, "gift_id"));
                        if (owned == null)
                        {
                            throw new ApiError(FLAG_FAILED, "nogift");
                        }
                        u.Gifts.ForEach(o => o.Showing = false);
                        owned.Showing = Num(p, "is_show") == 1;
                        return 1;
                    }
                case "sale":
                    {
                        OwnedGift owned = u.Gifts.FirstOrDefault(o => o.GiftId == Num(p, "gift_id"));
                        int num = (int)Num(p, "num");
                        if (owned == null || num <= 0 || num > owned.Count)
                        {
                            throw new ApiError(FLAG_FAILED, "nogift");
                        }
                        owned.Count -= num;
                        u.Gifts.RemoveAll(o => o.Count == 0);
                        State.AddChips(u, Gifts.First(g => g.Id == owned.GiftId).DayPrice / 2 * num, "sold gift");
                        return 1;
                    }
            }
            throw new ApiError(FLAG_FAILED, "paramerror");
        }

        /// <summary>A gift in the short keys (GiftBaseInfo.Decode); with an owned gift, its state in the bag.</summary>
        private static JObject _giftInfo(Gift g, OwnedGift owned)
        {
            JObject info = new JObject
            {
                ["a"] = g.Id, ["d"] = g.Name, ["e"] = g.DayPrice, ["f"] = 0, ["g"] = 1, ["h"] = 0.5, ["r"] = g.Tab, ["w"] = g.DayPrice / 2, ["q"] = "",
                ["x"] = new JArray(GiftDays.Select((d, i) => new JObject { ["a"] = d, ["b"] = g.DayPrice * GiftDaysPrice[i] })),
            };
            if (owned != null)
            {
                info["m"] = owned.Showing ? 1 : 0;
                info["n"] = Unix(owned.BuyTime);
                bool forGood = owned.DueTime == DateTime.MaxValue;
                info["o"] = forGood ? 0 : Unix(owned.DueTime);
                info["p"] = forGood ? -1 : (int)(owned.DueTime - DateTime.UtcNow).TotalMinutes;
                info["v"] = owned.Count;
            }
            return info;
        }

        private JToken _buyGift(User u, JObject p)
        {
            Gift gift = Gifts.FirstOrDefault(g => g.Id == Num(p, "gift_id"));
            int option = Array.IndexOf(GiftDays, (int)Num(p, "ttl"));
            User[] to = ((p["player_id_arr"] as JArray) ?? new JArray()).Select(id => State.FindById((uint)Num(new JObject { ["id"] = id }, "id"))).Where(x => x != null).ToArray();
            if (gift == null || option < 0 || to.Length == 0)
            {
                throw new ApiError(FLAG_FAILED, "paramerror");
            }
            long price = gift.DayPrice * GiftDaysPrice[option] * to.Length;
            if (u.Chips < price)
            {
                return "Not enough chips.";
            }
            State.AddChips(u, -price, "bought " + gift.Name);
            OwnedGift bought = null;
            foreach (User owner in to)
            {
                bought = bought ?? _giveGift(owner, gift, GiftDays[option]);
            }
            return _giftInfo(gift, bought);
        }

        /// <summary>One more of that gift in the owner's bag, its time of use longer by the days (-1: for good).</summary>
        private static OwnedGift _giveGift(User owner, Gift gift, int days)
        {
            OwnedGift owned = owner.Gifts.FirstOrDefault(o => o.GiftId == gift.Id);
            if (owned == null)
            {
                owned = new OwnedGift { GiftId = gift.Id, BuyTime = DateTime.UtcNow, DueTime = DateTime.UtcNow };
                owner.Gifts.Add(owned);
            }
            owned.Count++;
            owned.DueTime = days < 0 || owned.DueTime == DateTime.MaxValue ? DateTime.MaxValue : owned.DueTime.AddDays(days);
            return owned;
        }

        // Package/firstRecharge: the first-pay package; its reward opens once a purchase of the user is paid.
        private JToken _firstPay(User u, JObject p, JObject request)
        {
            bool paid = State.HasPaid(Need(u));
            if (Str(p, "act") != "reward")
            {
                if (u.FirstPayRewardTaken)
                {
                    return new JArray();
                }
                return new JObject
                {
                    ["value"] = FirstPayValue + FirstPayGifts.Sum(g => g.Item3), ["btn"] = paid ? 1 : 0,
                    ["goods"] = new JArray(new[] { new JObject { ["id"] = 0, ["num"] = FirstPayChips.ToString(), ["value"] = FirstPayValue.ToString(), ["type"] = "1", ["url"] = "", ["ttl"] = "", ["unit"] = "" } }
                        .Concat(FirstPayGifts.Select(g => new JObject { ["id"] = g.Item1, ["num"] = "1", ["value"] = g.Item3.ToString(), ["type"] = "3", ["url"] = "", ["ttl"] = g.Item2.ToString(), ["unit"] = g.Item2 == 1 ? "day" : "days" }))),
                };
            }
            if (!paid || u.FirstPayRewardTaken)
            {
                return paid ? "The reward was taken already." : "No paid purchase yet.";
            }
            u.FirstPayRewardTaken = true;
            State.AddChips(u, FirstPayChips, "first pay reward");
            foreach (Tuple<int, int, int> g in FirstPayGifts)
            {
                _giveGift(u, Gifts.First(x => x.Id == g.Item1), g.Item2);
            }
            return "";
        }

        private JToken _preOrder(User u, JObject p, JObject request)
        {
            string product = Str(p, "product_id");
            Goods goods = ChipGoods.FirstOrDefault(g => g.Id.ToString() == product || "chips_" + g.Id == product);
            if (goods == null)
            {
                throw new ApiError(FLAG_FAILED, "paramerror");
            }
            long chips = goods.Chips * (100 + Math.Max(0, Num(p, "buy_discount"))) / 100;
            Order order = State.AddOrder(Need(u), goods.Id, goods.Price, chips);
            State.SetOrderSource(order, Str(p, "source") == "1" ? "1" : "0");
            return new JObject { ["order_id"] = order.Id };
        }

        // The bankrupt offer: discounted chips for an hour after the user's chips fell below the smallest table's minimum.
        private JToken _bankrupt(User u, JObject p, JObject request)
        {
            if (Need(u).Chips >= NetRooms.MinCarry(NetRooms.Blinds[0]))
            {
                u.BankruptAt = default(DateTime);
                return new JObject { ["remaining_time"] = 0 };
            }
            if (u.BankruptAt == default(DateTime))
            {
                u.BankruptAt = DateTime.UtcNow;
            }
            int left = BankruptOfferSeconds - (int)(DateTime.UtcNow - u.BankruptAt).TotalSeconds;
            JArray list = new JArray(ChipGoods.Select(g => g.Merchant).Distinct().Select(m => new JObject
            {
                ["pay_id"] = m,
                ["chips"] = new JArray(BankruptOffer(ChipGoods.First(g => g.Merchant == m).Id).Select(id => ChipGoods.First(g => g.Id == id)).Select(g => { JObject j = _goods(g, u, BankruptDiscount); j["status"] = State.Orders(u).Any(o => o.Paid && o.GoodsId == g.Id && o.Time >= u.BankruptAt) ? 1 : 0; return j; })),
                ["range"] = new JArray(0, BankruptDiscount),
            }));
            return new JObject { ["remaining_time"] = Math.Max(0, left), ["list"] = left > 0 ? list : new JArray() };
        }
    }
}
