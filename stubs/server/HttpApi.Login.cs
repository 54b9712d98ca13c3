// Stand-in for the game's HTTP API server (not available here): the login path (account login, game config,
// switches, the login awards) and the lobby's daily awards, computed from the in-memory state.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Server
{
    public partial class HttpApi
    {
        private static readonly long[] LoginAwardChips = { 500, 1000, 2000 };
        /// <summary>Seconds from claiming a chest until the next one opens.</summary>
        private static readonly int[] LoginAwardWait = { 300, 900 };
        private static readonly long[] SignDailyChips = { 1000, 1500, 2000, 2500, 3000, 4000, 5000 };
        private static readonly long[] SignSeriesChips = { 5000, 10000, 20000 };
        private static readonly int[] SignSeriesDays = { 3, 5, 7 };
        private static readonly long[] RegisterChips = { 2000, 3000, 4000, 5000, 6000, 8000, 10000 };
        private const long InitialRewardChips = 10000;
        private const long GuideRewardChips = 2000;

        private void RegisterHandlers()
        {
            On("Core", "indexs", _login);
            On("Core", "facebooks", _login);
            On("Client", "getgameinfo", _gameInfo);
            On("Client", "getswitch", (u, p, r) => _switches(Need(u)));
            On("Core", "loginReward", (u, p, r) => new JObject { ["loginReward"] = new JObject { ["loginAwardInfo"] = _loginAward(Need(u)), ["signAwardInfo"] = _sign(u), ["registerAwardInfo"] = _register(u, "award_cont") } });
            On("Loginaward", "logininfo", (u, p, r) => _loginAward(Need(u)));
            On("Loginaward", "getaward", _getLoginAward);
            On("Signinaward", "getsigaward", _getSignAward);
            On("Regaward", "getreginfo", (u, p, r) => _register(Need(u), "award_count"));
            On("Regaward", "getregaward", _getRegisterAward);
            On("Regaward", "getInitialReward", _getInitialReward);
            RegisterLobbyHandlers();
            RegisterStoreHandlers();
        }

        private static User Need(User user)
        {
            if (user == null)
            {
                throw new ApiError(FLAG_FAILED, "notlogin");
            }
            return user;
        }

        private static string Str(JObject param, string key)
        {
            JToken value = param[key];
            return value == null || value.Type == JTokenType.Null ? "" : (string)value;
        }

        private static long Num(JObject param, string key)
        {
            long value;
            long.TryParse(Str(param, key), out value);
            return value;
        }

        private static long Unix(DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        private static string TimeText(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>0 offline, 1 in the lobby, 2 at a table.</summary>
        private static int Status(User user)
        {
            return user.RoomId != 0 ? 2 : (user.Online ? 1 : 0);
        }

        private JObject BaseInfo(User u)
        {
            int level = u.Level;
            return new JObject
            {
                ["user_id"] = u.Id, ["user_type"] = u.Type, ["user_account"] = u.Account, ["user_name"] = u.Name,
                ["user_image_id"] = u.ImageId, ["head_url"] = u.HeadUrl, ["user_sex"] = u.Sex, ["user_chips"] = u.Chips,
                ["user_exp"] = u.Exp - ServerState.ExpToReach(level), ["user_exp_upgrade"] = ServerState.ExpToReach(level + 1) - ServerState.ExpToReach(level),
                ["user_level"] = level, ["user_total_win_rounds"] = u.Wins, ["user_total_lose_rounds"] = u.Losses, ["user_max_winpot"] = u.MaxWin,
                ["online_status"] = Status(u), ["game_host"] = State.TableHost, ["playing_room_id"] = u.RoomId, ["small_blind"] = u.RoomBlind,
            };
        }

        // Core/indexs (guest, by device id) and Core/facebooks (by the Facebook id, with its name, sex and picture).
        private JToken _login(User caller, JObject p, JObject request)
        {
            int type = (int)Num(p, "user_type");
            string account = type == 1 && Str(p, "imei") != "" ? Str(p, "imei") : Str(p, "user_account");
            if (type <= 0 || account == "")
            {
                throw new ApiError(FLAG_FAILED, "paramerror");
            }
            if (State.MaintenanceMessage != null)
            {
                return new JObject { ["code"] = 1, ["msg"] = State.MaintenanceMessage };
            }
            User u = State.Login(type, account, Str(p, "user_name"), ServerState.StartChips);
            if (type == 1 && (u.Name == "" || u.Name == Str(p, "user_name")))
            {
                u.Name = "Guest" + u.Id;
            }
            if (type == 3)
            {
                u.Name = Str(p, "user_name") != "" ? Str(p, "user_name") : u.Name;
                u.Sex = (int)Num(p, "user_sex");
                u.HeadUrl = Str(p, "head_url");
            }
            JObject reply = new JObject { ["code"] = 0, ["msg"] = "", ["baseInfo"] = BaseInfo(u), ["gg_token"] = u.Token };
            if (State.NewVersion != null)
            {
                reply["version"] = new JObject
                {
                    ["version_name"] = State.NewVersion, ["is_must_update"] = 0,
                    ["version_content"] = new JObject { ["add_function"] = new JArray(State.NewVersionNotes) },
                };
            }
            return reply;
        }

        private JToken _gameInfo(User u, JObject p, JObject request)
        {
            JArray rooms = new JArray();
            for (int i = 0; i < NetRooms.Blinds.Length; i++)
            {
                long blind = NetRooms.Blinds[i];
                JObject props = new JObject();
                for (int prop = 1; prop <= 6; prop++)
                {
                    props[prop.ToString()] = blind;
                }
                rooms.Add(new JObject { ["type"] = Math.Min(3, i * 3 / NetRooms.Blinds.Length + 1), ["blind"] = blind, ["min"] = NetRooms.MinCarry(blind), ["max"] = 0, ["interactive_props_price"] = props });
            }
            string root = Prefix.TrimEnd('/');
            return new JObject
            {
                ["dcenterhost"] = State.HallHost, ["roomlimit"] = rooms, ["room_title"] = new JArray("Beginner", "Expert", "Master"),
                ["recover_host"] = 0, ["actreddot"] = 1, ["openpay"] = 5, ["GooglePayUrl"] = root, ["LocalPayUrl"] = root, ["ActivityUrl"] = root,
            };
        }

        private JToken _switches(User u)
        {
            return new JObject
            {
                ["actCenterRed"] = _claimableSteps(u) > 0 ? 1 : 0,
                ["friendsRed"] = u.Messages.Any(m => m.Type == 3 && m.Status == 0) ? 1 : 0,
                ["messageRed"] = u.Messages.Any(m => m.Type == 1 && (m.Status == 0 || m.AwardStatus == 1)) ? 1 : 0,
                ["feedbackRed"] = 0,
                ["firstRechargePackage"] = u.FirstPayRewardTaken ? 2 : 0,
                ["diamond"] = new JObject { ["switch"] = 1, ["icon"] = "" },
                ["newGuide"] = u.GuideRewardTaken ? 0 : 1,
                ["activityOffline"] = 1,
                ["RegPackInfo"] = u.InitialRewardTaken ? 0 : 1,
                ["performanceStatistics"] = 0,
            };
        }

        // The timed chest: three chests a day, the first open at once, each next one some minutes after the last claim.
        private JObject _loginAward(User u)
        {
            int step = u.LoginAwardStep;
            int outtime = step > LoginAwardChips.Length ? -1 : Math.Max(0, (int)Math.Ceiling((u.LoginAwardReadyAt - DateTime.UtcNow).TotalSeconds));
            long chips = step > LoginAwardChips.Length ? 0 : LoginAwardChips[step - 1];
            return new JObject { ["step"] = step, ["outtime"] = outtime, ["chips"] = chips, ["fbadd"] = u.Type == 3 ? chips / 2 : 0, ["isfirst"] = u.LoginAwardFirst ? 1 : 0 };
        }

        private JToken _getLoginAward(User u, JObject p, JObject request)
        {
            Need(u);
            int step = u.LoginAwardStep;
            if (step > LoginAwardChips.Length || DateTime.UtcNow < u.LoginAwardReadyAt)
            {
                throw new ApiError(FLAG_FAILED, "notready");
            }
            JObject award = _loginAward(u);
            State.AddChips(u, (long)award["chips"] + (long)award["fbadd"], "login award");
            u.LoginAwardStep = step + 1;
            u.LoginAwardFirst = false;
            u.LoginAwardReadyAt = DateTime.UtcNow.AddSeconds(step <= LoginAwardWait.Length ? LoginAwardWait[step - 1] : 0);
            award["step"] = u.LoginAwardStep;
            award["outtime"] = _loginAward(u)["outtime"];
            return award;
        }

        // The daily sign-in: a 7-day cycle counted from the day the user was made; not open (isaward 1) while the novice
        // award runs, as the client shows that one in its place.
        private JObject _sign(User u)
        {
            int week = (u.Day - u.Created.Date).Days % 7;
            DateTime cycleStart = u.Day.AddDays(-week);
            JArray series = new JArray(Enumerable.Range(0, 7).Select(i => u.SignedDays.Contains(cycleStart.AddDays(i)) ? 1 : 0));
            JObject bonus = new JObject();
            for (int i = 0; i < SignSeriesDays.Length; i++)
            {
                bonus[SignSeriesDays[i].ToString()] = new JArray(1, 1, SignSeriesChips[i]);
            }
            JObject config = new JObject { ["week"] = new JArray(SignDailyChips.Select(c => new JArray(1, 1, c))), ["series"] = bonus };
            return new JObject { ["week"] = week, ["series"] = series, ["config"] = config, ["isaward"] = u.SignedDays.Contains(u.Day) || _registerDay(u) != 0 ? 1 : 0 };
        }

        private JToken _getSignAward(User u, JObject p, JObject request)
        {
            Need(u);
            if ((int)_sign(u)["isaward"] == 1)
            {
                throw new ApiError(FLAG_FAILED, "signed");
            }
            u.SignedDays.Add(u.Day);
            JObject info = _sign(u);
            int signed = info["series"].Count(v => (int)v == 1);
            int bonus = Array.IndexOf(SignSeriesDays, signed);
            State.AddChips(u, SignDailyChips[(int)info["week"]] + (bonus >= 0 ? SignSeriesChips[bonus] : 0), "sign-in award");
            return info;
        }

        // The novice award: one claim a day for the first 7 days after the user was made.
        private static int _registerDay(User u)
        {
            int day = (u.Day - u.Created.Date).Days + 1;
            return day <= RegisterChips.Length ? day : 0;
        }

        private JObject _register(User u, string countKey)
        {
            int day = _registerDay(u);
            return new JObject
            {
                ["award_day"] = day,
                [countKey] = new JArray(Enumerable.Range(1, RegisterChips.Length).Select(d => u.RegisterDaysClaimed.Contains(d) ? 2 : d == day ? 1 : 0)),
                ["award_array"] = new JArray(RegisterChips.Select(c => new JObject { ["1000"] = c })),
                ["is_award"] = day != 0 && !u.RegisterDaysClaimed.Contains(day) ? 1 : 0,
            };
        }

        private JToken _getRegisterAward(User u, JObject p, JObject request)
        {
            int day = _registerDay(Need(u));
            if (day == 0 || u.RegisterDaysClaimed.Contains(day))
            {
                throw new ApiError(FLAG_FAILED, "noaward");
            }
            u.RegisterDaysClaimed.Add(day);
            State.AddChips(u, RegisterChips[day - 1], "novice award day " + day);
            JObject info = _register(u, "award_count");
            info["is_award"] = 1;
            return info;
        }

        private JToken _getInitialReward(User u, JObject p, JObject request)
        {
            if (Need(u).InitialRewardTaken)
            {
                return new JObject { ["chips"] = 0 };
            }
            u.InitialRewardTaken = true;
            State.AddChips(u, InitialRewardChips, "welcome pack");
            return new JObject { ["chips"] = InitialRewardChips };
        }
    }
}
