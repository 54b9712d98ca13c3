// Stand-in for the game's HTTP API server (not available here): the diamond winner (tokens earned by playing,
// exchanged for chips) and the offline event's sign-up form.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public partial class HttpApi
    {
        /// <summary>Exchanges: tokens needed and the chips given; one list per room level (Junior, Intermediate, Senior).</summary>
        private static readonly int[] DiamondNeed = { 5, 20, 50 };
        private static readonly long[] DiamondChips = { 5000, 25000, 80000 };
        private const int DiamondLevels = 3;

        /// <summary>A token for every round played; one pool shown on every level.</summary>
        private static int _tokens(User u)
        {
            return Math.Max(0, u.Wins + u.Losses - u.DiamondSpent);
        }

        private JToken _diamond(User u, JObject p, JObject request)
        {
            Need(u);
            switch (Str(p, "act"))
            {
                case "":
                    {
                        JArray levels = new JArray();
                        for (int level = 0; level < DiamondLevels; level++)
                        {
                            levels.Add(new JObject
                            {
                                ["tokenNum"] = _tokens(u), ["dailyTokenLimit"] = 0, ["dailyTokenNum"] = 0,
                                ["goods"] = new JArray(DiamondNeed.Select((need, i) => new JObject
                                {
                                    ["rId"] = level * 10 + i + 1, ["img"] = "", ["desc"] = DiamondChips[i] * (level + 1) + " chips", ["limit"] = -1,
                                    ["redeem"] = 0, ["sTime"] = "", ["need"] = need * (level + 1), ["type"] = 1, ["validTime"] = 0, ["unit"] = "",
                                })),
                                ["rules"] = new JArray(NetRooms.Blinds.Select(b => new JObject { ["blind"] = b.ToString(), ["add"] = 1 })),
                            });
                        }
                        return new JObject { ["time"] = "", ["titleUrl"] = "", ["tokenIcon"] = "", ["tokenName"] = "Diamond", ["openCarousel"] = 1, ["list"] = levels };
                    }
                case "carousel":
                    return new JObject { ["list"] = new JArray(State.Users().SelectMany(x => x.DiamondExchanges.Select(e => new { x.Name, e })).OrderByDescending(x => x.e.Item3).Take(10).Select(x => x.Name + " got " + x.e.Item1)) };
                case "exchange":
                    {
                        int id = (int)Num(p, "rId");
                        int level = (id - 1) / 10, item = (id - 1) % 10;
                        if (level < 0 || level >= DiamondLevels || item >= DiamondNeed.Length)
                        {
                            throw new ApiError(FLAG_FAILED, "paramerror");
                        }
                        int need = DiamondNeed[item] * (level + 1);
                        long chips = DiamondChips[item] * (level + 1);
                        if (_tokens(u) < need)
                        {
                            return new JObject { ["type"] = 1, ["name"] = "", ["errorMsg"] = "Not enough diamonds.", ["refresh"] = 0 };
                        }
                        u.DiamondSpent += need;
                        u.DiamondExchanges.Add(Tuple.Create(chips + " chips", need, DateTime.UtcNow));
                        State.AddChips(u, chips, "diamond exchange");
                        return new JObject { ["type"] = 1, ["name"] = chips + " chips", ["errorMsg"] = "", ["refresh"] = 1 };
                    }
                case "getRecords":
                    return new JObject { ["list"] = new JArray(u.DiamondExchanges.AsEnumerable().Reverse().Select(e => new JObject { ["url"] = "", ["name"] = e.Item1, ["cost"] = e.Item2, ["time"] = TimeText(e.Item3) })) };
                case "help":
                    return new JArray(new JObject { ["desc"] = "Every round you play earns a diamond. Exchange diamonds for chips.", ["imgUrl"] = "" });
            }
            throw new ApiError(FLAG_FAILED, "paramerror");
        }

        // The offline event: its notice (btn 1 once signed up), act=checkOut reads the form back, act=fillOut saves it.
        private JToken _offline(User u, JObject p, JObject request)
        {
            Need(u);
            switch (Str(p, "act"))
            {
                case "":
                    return new JObject { ["image"] = "", ["time"] = "Every Saturday", ["desc"] = "Meet other players at the weekly Rummy evening.", ["checkInfo"] = u.OfflineSignUp == null ? "" : "You are signed up.", ["btn"] = u.OfflineSignUp == null ? 0 : 1 };
                case "checkOut":
                    return new JObject { ["info"] = u.OfflineSignUp ?? new JObject { ["name"] = "", ["tel"] = "", ["city"] = "", ["fb"] = "" } };
                case "fillOut":
                    {
                        JObject info = p["info"] as JObject;
                        if (info == null || Str(info, "name").Trim() == "" || Str(info, "tel").Trim() == "")
                        {
                            return 0;
                        }
                        u.OfflineSignUp = new JObject { ["name"] = Str(info, "name"), ["tel"] = Str(info, "tel"), ["city"] = Str(info, "city"), ["fb"] = Str(info, "fb") };
                        return 1;
                    }
            }
            throw new ApiError(FLAG_FAILED, "paramerror");
        }
    }
}
