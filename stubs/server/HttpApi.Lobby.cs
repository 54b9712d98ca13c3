// Stand-in for the game's HTTP API server (not available here): the lobby's calls (activities, messages,
// friends, rank, personal info, feedback, online state, tutorial, table props, CD keys, statistics).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObdaVel.Basement.Security;

namespace ObdaVel.Server
{
    public partial class HttpApi
    {
        private class Activity
        {
            public int Id;
            public string Title, Desc;
            /// <summary>ActShowType: 0 text only, 1 staged tasks.</summary>
            public int ShowType;
            /// <summary>Rounds to play for each step, and its chips.</summary>
            public int[] Targets = new int[0];
            public long[] Chips = new long[0];
            /// <summary>Where a text page's button leads (ActivityGotoCommand's btnCode; 11: the message center).</summary>
            public int Link;
            public string LinkLabel = "";
        }

        private static readonly Activity[] Activities =
        {
            new Activity { Id = 1, Title = "Play Rummy", Desc = "Play rounds and collect chips.", ShowType = 1, Targets = new[] { 1, 5, 20 }, Chips = new long[] { 1000, 3000, 10000 } },
            new Activity { Id = 2, Title = "Welcome", Desc = "Your welcome gift waits in the message center.", ShowType = 0, Link = 11, LinkLabel = "Messages" },
        };

        private static readonly Dictionary<string, long> CdKeys = new Dictionary<string, long> { { "WELCOME", 10000 }, { "RUMMY2026", 20000 } };
        private const int PageSize = 20;
        private const int MaxFriends = 100;

        private void RegisterLobbyHandlers()
        {
            On("Activitycenter", "getactivitylist", (u, p, r) => new JObject { ["list"] = new JArray(Activities.Select(a => _activity(Need(u), a))) });
            On("Activitycenter", "getreward", _getActivityReward);
            On("Activitycenter", "getPlayGamesProgress", (u, p, r) => _playProgress(Need(u)));
            On("Activitycenter", "setisnew", (u, p, r) => { Need(u).SeenActivities.Add((int)Num(p, "aid")); return true; });
            On("Activitycenter", "getreddot", (u, p, r) => _claimableSteps(Need(u)));
            On("Message", "getmessage", _getMessages);
            On("Message", "getmessageaward", _getMessageAward);
            On("Message", "delmessage", (u, p, r) => new JObject { ["list"] = new JArray(Need(u).Messages.RemoveAll(m => m.Id == Num(p, "msg_id")) > 0 ? Num(p, "msg_id") : 0) });
            On("Friend", "getfriendlist", (u, p, r) => new JObject { ["list"] = new JArray(Need(u).Friends.Skip((int)Num(p, "start")).Take(PageSize).Select(State.FindById).Where(f => f != null).Select(f => _friend(f, u))) });
            On("Friend", "addfriend", _addFriend);
            On("Friend", "delfriend", _delFriend);
            On("Famerank", "getrank", _rank);
            On("Userinfo", "getuserinfo", (u, p, r) => BaseInfo(Need(u)));
            On("Userinfo", "edituserinfo", _editUser);
            On("Dashboard", "getdashboard", (u, p, r) => new JArray(Need(u).ChipLog.Take(PageSize)));
            On("Userinfo", "getuserinfoAll", (u, p, r) => new JArray(((p["player_ids"] as JArray) ?? new JArray()).Select(id => (uint)Num(new JObject { ["id"] = id }, "id")).Select(id => State.FindById(id) ?? State.SeatedBot(Need(u).RoomId, id)).Where(f => f != null).Select(f => _playerCard(f, Need(u)))));
            On("Userinfo", "getuserstatus", (u, p, r) => new JObject { ["online_status"] = Status(Need(u)), ["game_host"] = State.TableHost, ["playing_room_id"] = u.RoomId });
            On("Userinfo", "onuserlogout", (u, p, r) => { Need(u).Online = false; return 1; });
            On("Userinfo", "noviceGuide", _noviceGuide);
            On("Props", "usepropbychips", _useProp);
            On("Feedback", "getfeedback", (u, p, r) => new JArray(Need(u).Feedbacks.Select(f => new JObject { ["user_id"] = u.Id, ["feedback_type"] = f.Type, ["feedback_time"] = TimeText(f.Time), ["content"] = f.Content, ["recontent"] = "", ["retime"] = "", ["feedback_image"] = f.Image })));
            On("Feedback", "feedback", _sendFeedback);
            On("Cdkeys", "getReward", _cdKey);
            On("Activitycenter", "diamond", _diamond);
            On("Activitycenter", "offline ", _offline);
            On("Activitycenter", "offline", _offline);
            foreach (string page in new[] { "update", "churnRate", "noviceBehavior", "performance" })
            {
                On("Statistics", page, (u, p, r) => 1);
            }
        }

        // Activities: staged tasks count the rounds the user played (won or lost).
        private static int _stepState(User u, Activity a, int step)
        {
            if (u.ClaimedActivitySteps.Contains(a.Id + ":" + step))
            {
                return 4;
            }
            return u.Wins + u.Losses >= a.Targets[step - 1] ? 3 : 2;
        }

        private static int _claimableSteps(User u)
        {
            return Activities.Sum(a => Enumerable.Range(1, a.Targets.Length).Count(s => _stepState(u, a, s) == 3));
        }

        private static JObject _activity(User u, Activity a)
        {
            int played = u.Wins + u.Losses;
            JArray tasks = new JArray();
            for (int step = 1; step <= a.Targets.Length; step++)
            {
                int state = _stepState(u, a, step);
                tasks.Add(new JObject
                {
                    ["step"] = step, ["btn"] = state == 3 ? 1 : state == 4 ? 13 : 2, ["isaward"] = state, ["btndesc"] = state == 3 ? "Receive" : state == 4 ? "Received" : "Play", ["stepdesc"] = "Play " + a.Targets[step - 1] + " rounds",
                    ["target"] = a.Targets[step - 1], ["finish"] = Math.Min(played, a.Targets[step - 1]), ["reward"] = new JObject { ["chips"] = a.Chips[step - 1] },
                });
            }
            int current = Enumerable.Range(1, a.Targets.Length).FirstOrDefault(s => _stepState(u, a, s) != 4);
            return new JObject
            {
                ["a"] = a.Id, ["b"] = a.ShowType, ["c"] = a.Targets.LastOrDefault(), ["f"] = a.Title, ["g"] = a.Title, ["h"] = a.Desc,
                ["i"] = a.Link, ["l"] = a.LinkLabel, ["k"] = u.SeenActivities.Contains(a.Id) ? 0 : 1, ["m"] = played,
                ["n"] = tasks.Any(t => (int)t["isaward"] == 3) ? 1 : 0, ["atype"] = a.ShowType, ["task"] = tasks, ["step"] = current,
            };
        }

        private JToken _getActivityReward(User u, JObject p, JObject request)
        {
            Activity a = Activities.FirstOrDefault(x => x.Id == Num(p, "aid"));
            int step = (int)Num(p, "step");
            if (a == null || step < 1 || step > a.Targets.Length || _stepState(Need(u), a, step) != 3)
            {
                throw new ApiError(FLAG_FAILED, "noaward");
            }
            u.ClaimedActivitySteps.Add(a.Id + ":" + step);
            State.AddChips(u, a.Chips[step - 1], a.Title + " step " + step);
            return new JObject();
        }

        private static JArray _playProgress(User u)
        {
            JArray list = new JArray();
            foreach (Activity a in Activities.Where(x => x.Targets.Length > 0))
            {
                int step = Enumerable.Range(1, a.Targets.Length).FirstOrDefault(s => _stepState(u, a, s) != 4);
                if (step > 0)
                {
                    list.Add(new JObject
                    {
                        ["id"] = a.Id, ["title"] = a.Title, ["step"] = step, ["finish"] = Math.Min(u.Wins + u.Losses, a.Targets[step - 1]), ["target"] = a.Targets[step - 1],
                        ["reward"] = new JArray(new JObject { ["type"] = 1, ["num"] = a.Chips[step - 1] }),
                    });
                }
            }
            return list;
        }

        // Messages: system messages (type 1, may carry chips) and friend messages (type 3).
        private JToken _getMessages(User u, JObject p, JObject request)
        {
            int type = p["msg_type"] == null ? 1 : (int)Num(p, "msg_type");
            List<Message> page = Need(u).Messages.Where(m => m.Type == type).OrderByDescending(m => m.Id).Skip((int)Num(p, "start")).Take(PageSize).ToList();
            JArray list = new JArray();
            foreach (Message m in page)
            {
                JObject item = new JObject
                {
                    ["msg_id"] = m.Id, ["msg_type"] = m.Type, ["msg_status"] = m.Status, ["msg_award_status"] = m.AwardStatus, ["msg_time"] = TimeText(m.Time),
                    ["msg_icon"] = 0, ["msg_title"] = m.Title, ["msg_content"] = m.Content, ["btn_type"] = m.AwardChips > 0 ? 1 : 0,
                };
                if (m.AwardChips > 0)
                {
                    item["info"] = new JArray(new JObject { ["type"] = 1, ["id"] = 1, ["num"] = m.AwardChips.ToString(), ["desc"] = "chips" });
                }
                User from = m.FromUser == 0 ? null : State.FindById(m.FromUser);
                if (from != null)
                {
                    item["head_id"] = from.ImageId;
                    item["head_url"] = from.HeadUrl;
                    item["is_friend"] = u.Friends.Contains(from.Id) ? 1 : 0;
                    item["friend_id"] = from.Id;
                    item["user_sex"] = from.Sex;
                }
                list.Add(item);
                m.Status = 1;
            }
            return list;
        }

        private JToken _getMessageAward(User u, JObject p, JObject request)
        {
            Message m = Need(u).Messages.FirstOrDefault(x => x.Id == Num(p, "msg_id"));
            if (m == null || m.AwardStatus != 1)
            {
                throw new ApiError(FLAG_FAILED, "noaward");
            }
            m.AwardStatus = 2;
            State.AddChips(u, m.AwardChips, "message " + m.Title);
            return new JObject { ["list"] = new JArray(m.Id.ToString()) };
        }

        // Friends: adding makes both users friends at once and tells the other one by a friend message.
        private JObject _friend(User f, User viewer)
        {
            JObject info = BaseInfo(f);
            info["user_coins"] = 0;
            info["user_vip_level"] = 0;
            info["is_fb_friend"] = f.Type == 3 && viewer.Type == 3 ? 1 : 0;
            info["user_max_chips"] = f.Chips;
            return info;
        }

        private JToken _addFriend(User u, JObject p, JObject request)
        {
            User f = State.FindById((uint)Num(p, "friendid"));
            if (f == null || f == Need(u))
            {
                throw new ApiError(FLAG_FAILED, "nouser");
            }
            if (u.Friends.Contains(f.Id))
            {
                return -1;
            }
            if (u.Friends.Count >= MaxFriends || f.Friends.Count >= MaxFriends)
            {
                return -2;
            }
            u.Friends.Add(f.Id);
            f.Friends.Add(u.Id);
            State.AddMessage(f, 3, u.Name, u.Name + " added you as a friend.", 0, u.Id);
            return f.Id;
        }

        private JToken _delFriend(User u, JObject p, JObject request)
        {
            uint id = (uint)Num(p, "friendid");
            User f = State.FindById(id);
            if (!Need(u).Friends.Remove(id))
            {
                throw new ApiError(FLAG_FAILED, "nofriend");
            }
            f?.Friends.Remove(u.Id);
            return new JObject { ["list"] = new JArray(id) };
        }

        // Rank: 1 world today (chips won today), 2 world total (chips), 3 and 4 the same among the user and friends.
        private JToken _rank(User u, JObject p, JObject request)
        {
            int type = (int)Num(p, "rank_type");
            Func<User, long> value = x => type % 2 == 1 ? x.Chips - x.ChipsAtDayStart : x.Chips;
            List<User> pool = State.Users().Where(x => type <= 2 || x == Need(u) || u.Friends.Contains(x.Id)).OrderByDescending(value).ThenBy(x => x.Id).ToList();
            JArray list = new JArray();
            foreach (User x in pool.Take(PageSize))
            {
                list.Add(new JObject
                {
                    ["a"] = x.Id.ToString(), ["b"] = x.Name, ["c"] = x.ImageId.ToString(), ["d"] = x.HeadUrl, ["e"] = x.Sex.ToString(), ["f"] = x.Chips.ToString(),
                    ["h"] = x.Level.ToString(), ["l"] = Status(x).ToString(), ["m"] = x.RoomId.ToString(), ["n"] = x.RoomBlind.ToString(),
                    ["p"] = (list.Count + 1).ToString(), ["r"] = value(x).ToString(), ["s"] = u != null && u.Friends.Contains(x.Id) ? "1" : "0",
                    ["is_fb_friend"] = x.Type == 3 && u != null && u.Type == 3 ? 1 : 0,
                });
            }
            int mine = u == null ? -1 : pool.IndexOf(u);
            return new JObject { ["my_rank"] = mine >= 0 && mine < PageSize ? (mine + 1).ToString() : "20+", ["rank_list"] = list };
        }

        private JToken _editUser(User u, JObject p, JObject request)
        {
            Need(u);
            if (Str(p, "name").Trim() != "")
            {
                u.Name = Str(p, "name").Trim();
            }
            if (p["sex"] != null)
            {
                u.Sex = (int)Num(p, "sex");
            }
            if (p["image"] != null)
            {
                u.ImageId = (int)Num(p, "image");
            }
            return BaseInfo(u);
        }

        /// <summary>A player's card at the table, in the short keys (UserBaseInfo.DecodeEncry).</summary>
        private JObject _playerCard(User f, User viewer)
        {
            int level = f.Level;
            return new JObject
            {
                ["a"] = f.Id, ["b"] = f.Type, ["c"] = f.Account, ["d"] = f.Name, ["e"] = f.ImageId, ["f"] = f.HeadUrl, ["g"] = f.Sex, ["h"] = f.Chips,
                ["j"] = level, ["k"] = f.Exp - ServerState.ExpToReach(level), ["l"] = ServerState.ExpToReach(level + 1) - ServerState.ExpToReach(level),
                ["q"] = f.Wins, ["r"] = f.Losses, ["s"] = f.Chips, ["t"] = f.MaxWin,
                ["u"] = f.Gifts.Where(g => g.Showing).Select(g => g.GiftId).FirstOrDefault(), ["v"] = viewer.Friends.Contains(f.Id) ? 1 : 0, ["w"] = "",
            };
        }

        // The tutorial: act=getReward pays once (1), later calls answer 0; a step report is only noted.
        private JToken _noviceGuide(User u, JObject p, JObject request)
        {
            if (Str(p, "act") != "getReward")
            {
                Need(u).GuideStep = Math.Max(u.GuideStep, (int)Num(p, "step"));
                return 1;
            }
            if (Need(u).GuideRewardTaken)
            {
                return 0;
            }
            u.GuideRewardTaken = true;
            State.AddChips(u, GuideRewardChips, "tutorial");
            return 1;
        }

        // A table prop bought with chips; the request is signed with MD5(roomType + blind + chip + salt).
        private JToken _useProp(User u, JObject p, JObject request)
        {
            long chip = Num(p, "chip");
            string token = TFEncrypt.MD5Encrypt(Str(p, "roomType") + Str(p, "blind") + Str(p, "chip") + "TOKEN_SALT_PLACEHOLDER");
            if (!string.Equals(token, Str(p, "token"), StringComparison.OrdinalIgnoreCase) || chip <= 0 || Need(u).Chips < chip)
            {
                throw new ApiError(FLAG_FAILED, "nochips");
            }
            State.AddChips(u, -chip, "table prop");
            return u.Chips;
        }

        private JToken _sendFeedback(User u, JObject p, JObject request)
        {
            if (Str(p, "content").Trim() == "")
            {
                throw new ApiError(FLAG_FAILED, "paramerror");
            }
            Need(u).Feedbacks.Add(new FeedbackEntry { Type = (int)Num(p, "type"), Content = Str(p, "content"), Image = Str(p, "img"), Time = DateTime.UtcNow });
            return 1;
        }

        private JToken _cdKey(User u, JObject p, JObject request)
        {
            string key = Str(p, "cdKey").Trim().ToUpperInvariant();
            long chips;
            if (!CdKeys.TryGetValue(key, out chips) || Need(u).UsedCdKeys.Contains(key))
            {
                return new JObject { ["errorMsg"] = CdKeys.ContainsKey(key) ? "This code was used already." : "Invalid code.", ["goods"] = new JArray() };
            }
            u.UsedCdKeys.Add(key);
            State.AddChips(u, chips, "code " + key);
            return new JObject { ["errorMsg"] = "", ["goods"] = new JArray(new JObject { ["id"] = 1, ["type"] = 1, ["num"] = chips, ["value"] = chips, ["url"] = "", ["ttl"] = "", ["unit"] = "" }) };
        }
    }
}
