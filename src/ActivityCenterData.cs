/*
 * Decodes one activity-center entry from a LitJson object whose keys are short codes, filling
 * ActivityCenterData and the helper objects it owns. ActivityCenterData.Decode reads the top-level
 * fields. It passes the nested object under "d" both to its own just_url loop and to
 * ActivityAchieveData, and the object under "w" to ActivityCustomData. It turns the arrays
 * "score_desc", "task" and "award" into ScoreRankData, ActivityTaskData and ActRewardData items.
 * Nested objects and lists are created once with the instance and reused, so decoding again into
 * the same instance overwrites scalar fields but can keep or add to collections. ActivityTaskData
 * also orders itself for sorting by claim state, then by step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using ObdaVel.Json;
using UnityEngine;

/// <summary>
/// Top-level activity record; Decode returns false only for a null or non-object input, and then
/// every field keeps its previous value.
/// </summary>
public class ActivityCenterData : JsonInterface
{
    /// <summary>
    ///活动ID
    /// </summary>
    public int act_id;

    /// <summary>
    /// 活动模式
    /// </summary>
    public int act_type;

    /// <summary>
    /// 活动目标
    /// </summary>
    public int act_target;

    /// <summary>
    /// Filled from the nested "d" object rather than from top-level keys; the same instance is
    /// reused across Decode calls.
    /// </summary>
    public ActivityAchieveData act_achieveData = new ActivityAchieveData();

    /// <summary>
    /// 活动封面URL
    /// </summary>
    public string act_imgUrl;

    /// <summary>
    /// 大厅图片URL
    /// </summary>
    public string act_hallImg;

    /// <summary>
    /// 活动标题
    /// </summary>
    public string act_title;

    /// <summary>
    /// 活动logo标题
    /// </summary>
    public string act_head;

    /// <summary>
    /// 活动描述
    /// </summary>
    public string act_desc;

    /// <summary>
    /// 跳转活动界面
    /// </summary>
    public int act_btnCode;

    /// <summary>
    /// 第二跳转活动界面
    /// </summary>
    public int act_btnCode2;

    /// <summary>
    /// 活动左边跳转文案
    /// </summary>
    public string act_leftbtnLabel;

    /// <summary>
    /// 活动左边快速跳转排位
    /// </summary>
    public int act_rankBtn;

    /// <summary>
    /// 快速跳转排位开始位置
    /// </summary>
    public int act_rankParam;

    /// <summary>
    /// 活动右边跳转文案
    /// </summary>
    public string act_rightBtnLabel;

    /// <summary>
    /// 当前进度值
    /// </summary>
    public int act_current;

    /// <summary>
    /// 是否领奖
    /// </summary>
    public int act_isAward;

    /// <summary>
    /// 是否是New活动
    /// </summary>
    public bool act_isNew;

    /// <summary>
    /// 活动标签 0：无标签。 1：热门。 2：新活动。 3：独家
    /// </summary>
    public int act_Tag;

    /// <summary>
    /// 活动是否有进度。
    /// </summary>
    public bool act_hasProgress;

    /// <summary>
    /// 活动样式展示
    /// </summary>
    public ActShowType act_showType;

    /// <summary>
    /// Filled from the nested "w" object by Decode; the same instance is reused across calls.
    /// </summary>
    public ActivityCustomData act_customData = new ActivityCustomData();

    /// <summary>
    /// Replaced only when "score_desc" is present as an array; a payload without it keeps the
    /// previous entries.
    /// </summary>
    public List<ScoreRankData> act_scoreRankData = new List<ScoreRankData>();

    /// <summary>
    /// Replaced only when "task" is present as an array; a payload without it keeps the previous
    /// entries.
    /// </summary>
    public List<ActivityTaskData> act_taskDatas = new List<ActivityTaskData>();

    /// <summary>
    /// 仅仅是URL，需要根据json文件解析后才能显示
    /// </summary>
    public List<string> act_justUrl;

    /// <summary>
    /// 跳转玩法
    /// </summary>
    public string act_jumpUrl;

    /// <summary>
    /// 活动的简短描述
    /// </summary>
    public string act_shortDes;

    /// <summary>
    /// Awards from the "award" array; ActRewardData.Decode does not set reward_type or reward_id,
    /// so these entries keep those fields at their defaults.
    /// </summary>
    public List<ActRewardData> fameAwards = new List<ActRewardData>();

    public string act_scoreBtnDesc;

    public int act_scoreBtn;

    /// <summary>
    /// Current step number, read from the top-level "step" key rather than from any task entry.
    /// </summary>
    public int m_curStep;

    public ActivityCenterData() { }

    public override bool Decode(JsonData jobj)
    {
        // Rejecting non-objects before any assignment means a failed call leaves the whole
        // instance unchanged.
        if (jobj == null || jobj.IsObject == false)
            return false;

        // Each scalar read passes a fallback of 0 or string.Empty to JsonHelper for the case where
        // the key yields no value.
        string keyName = "a";
        act_id = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "b";
        act_type = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "c";
        act_target = JsonHelper.GetIntFromObj(jobj, keyName, 0);
        // Progress is shown only for a nonzero target: c = 10 gives act_hasProgress true, while c
        // = 0 gives false.
        if (act_target == 0)
        {
            act_hasProgress = false;
        }
        else
        {
            act_hasProgress = true;
        }

        keyName = "d";
        // The nested "d" object carries the just_url list as well as the time, blind and room
        // fields. If the helper returns null here, ActivityAchieveData.Decode returns false and
        // leaves its fields as they were.
        JsonData Data = JsonHelper.GetJsonObjectFromObj(jobj, keyName);

        keyName = "just_url";
        List<JsonData> justUrl = JsonHelper.GetListFromObj(Data, keyName);
        // A new list is built on every call, so URLs never pile up. Entries that are null or not
        // strings are skipped: ["x.json", 5] yields one URL.
        act_justUrl = new List<string>();
        if (justUrl != null)
        {
            for (int i = 0; i < justUrl.Count; i++)
            {
                var one = justUrl[i];
                if (one == null || one.IsString == false)
                    continue;

                var url = one.ToString();
                act_justUrl.Add(url);
            }
        }

        // Decodes into the existing achieve object, so its start and end times keep their old
        // values when "st" or "et" is empty, and act_roomBlind is added to rather than cleared.
        act_achieveData.Decode(Data);

        keyName = "e";
        act_imgUrl = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "f";
        act_title = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "g";
        act_head = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "h";
        act_desc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "i";
        act_btnCode = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        // 0：无标签。 1：热门。 2：新活动。 3：独家
        keyName = "k";
        // act_isNew is true for any nonzero tag, so hot (1) and exclusive (3) activities count as
        // new as well as tag 2; only 0 gives false.
        act_Tag = JsonHelper.GetIntFromObj(jobj, keyName, 0);
        if (act_Tag == 0)
        {
            act_isNew = false;
        }
        else
        {
            act_isNew = true;
        }

        keyName = "l";
        act_leftbtnLabel = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "m";
        act_current = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "n";
        act_isAward = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "q";
        act_btnCode2 = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "r";
        act_rankParam = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "s";
        act_rightBtnLabel = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "w";
        JsonData customData = JsonHelper.GetJsonObjectFromObj(jobj, keyName);
        // If the helper returns null for "w", ActivityCustomData.Decode returns false and
        // act_customData keeps its previous values.
        act_customData.Decode(customData);

        keyName = "bd";
        act_shortDes = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "ti";
        act_hallImg = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "su";
        act_jumpUrl = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "atype";
        // The cast does not check range: any integer from "atype" becomes an ActShowType value,
        // whether or not it is a named member.
        act_showType = (ActShowType)JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "score_desc";
        // The list is cleared only when the key is present and holds an array. Each element is
        // added even when ScoreRankData.Decode rejects it, which leaves that entry's strings null.
        if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
        {
            act_scoreRankData.Clear();
            for (int i = 0; i < jobj[keyName].Count; i++)
            {
                ScoreRankData scoreRank = new ScoreRankData();
                scoreRank.Decode(jobj[keyName][i]);
                act_scoreRankData.Add(scoreRank);
            }
        }

        keyName = "task";
        if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
        {
            // Same replacement rule as score_desc: a non-object element still adds an
            // ActivityTaskData with default fields and an empty reward list.
            act_taskDatas.Clear();
            for (int i = 0; i < jobj[keyName].Count; i++)
            {
                ActivityTaskData data = new ActivityTaskData();
                data.Decode(jobj[keyName][i]);
                act_taskDatas.Add(data);
            }
        }

        keyName = "award";
        if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
        {
            fameAwards.Clear();
            for (int i = 0; i < jobj[keyName].Count; i++)
            {
                ActRewardData data = new ActRewardData();
                // Unlike the score and task lists, a reward that fails to decode is dropped, so
                // fameAwards holds only entries built from JSON objects.
                if (data.Decode(jobj[keyName][i]))
                    fameAwards.Add(data);
            }
        }

        keyName = "scorebtn_desc";
        act_scoreBtnDesc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "score_btn";
        act_scoreBtn = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "step";
        m_curStep = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        // Reaching this point returns true no matter which keys were missing.
        return true;
    }
}


/// <summary>
/// 活动通用数据
/// </summary>
public class ActivityAchieveData : JsonInterface
{
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public uint act_startTime;

    /// <summary>
    /// 活动结束时间
    /// </summary>
    public uint act_endTime;

    /// <summary>
    /// Room level from the "lv" key of the "d" object; the key defaults to 0 when absent.
    /// </summary>
    public int act_roomLevel;

    /// <summary>
    /// Blind values in array order; nothing clears this list, so it grows with each Decode call on
    /// the same instance.
    /// </summary>
    public List<long> act_roomBlind = new List<long>();

    public int act_roomId;

    public int act_roomType;

    public ActivityAchieveData() { }

    public override bool Decode(JsonData jobj)
    {
        // Only null is rejected, so a non-object value still reaches the key lookups below.
        if (jobj == null)
            return false;

        string keyName = "st";
        // Times arrive as strings and are parsed with Convert.ToUInt32. An empty string keeps the
        // previous value, and a non-numeric, negative or over-range string throws.
        string timer = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);
        if (!string.IsNullOrEmpty(timer))
        {
            act_startTime = Convert.ToUInt32(timer);
        }

        keyName = "et";
        timer = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);
        if (!string.IsNullOrEmpty(timer))
        {
            act_endTime = Convert.ToUInt32(timer);
        }

        keyName = "blind";
        // Each entry is read as a JSON long or a numeric string, so "400" gives 400. An entry of
        // any other kind is still added, as 0, so the list keeps one value per array position.
        if (jobj.Keys.Contains(keyName) && jobj[keyName] != null && jobj[keyName].IsArray)
        {
            for (int i = 0; i < jobj[keyName].Count; i++)
            {
                long blindValue = 0;
                if (jobj[keyName][i].IsLong)
                {
                    blindValue = (long)jobj[keyName][i];
                }
                else if (jobj[keyName][i].IsString)
                {
                    // A non-numeric string throws from Convert.ToInt64 and ends the rest of
                    // Decode, leaving the room fields below unread.
                    blindValue = System.Convert.ToInt64((string)jobj[keyName][i]);
                }
                act_roomBlind.Add(blindValue);
            }
        }

        keyName = "lv";
        act_roomLevel = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "id";
        act_roomId = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "type";
        act_roomType = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        return true;
    }
}


/// <summary>
/// Tip dialog text and button code, decoded from the activity's "w" object.
/// </summary>
public class ActivityCustomData : JsonInterface
{
    /// <summary>
    /// 提示框标题
    /// </summary>
    public string tips_title;

    /// <summary>
    /// 提示框内容
    /// </summary>
    public string tips_content;

    /// <summary>
    /// 按钮文案
    /// </summary>
    public string tips_btn;

    /// <summary>
    /// 按钮跳转
    /// </summary>
    public int btn_code;

    public ActivityCustomData() { }

    public override bool Decode(JsonData jobj)
    {
        if (jobj == null)
            return false;

        string keyName = "title";
        tips_title = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "con";
        tips_content = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "tipsBtnDesc";
        tips_btn = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "tipsBtn";
        // The button code arrives as a string. An empty string keeps the previous btn_code, and a
        // non-numeric value throws from Convert.ToInt32.
        string code = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);
        if (!string.IsNullOrEmpty(code))
        {
            btn_code = Convert.ToInt32(code);
        }

        return true;
    }
}


/// <summary>
/// 分数排名数据
/// </summary>
public class ScoreRankData : JsonInterface
{
    /// <summary>
    /// 活动需要的场次
    /// </summary>
    public string m_blind;

    /// <summary>
    /// 活动需要的分数
    /// </summary>
    public string m_score;

    public ScoreRankData() { }

    public override bool Decode(JsonData jobj)
    {
        if (jobj == null || jobj.IsObject == false)
            return false;

        string keyName = "blind";
        // Both values are kept as the raw strings from the payload, with no numeric parsing.
        m_blind = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "score";
        m_score = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        return true;
    }
}

/// <summary>
/// One step of a staged activity: its target, progress, claim state and buttons, plus rewards built
/// from three reward groups.
/// </summary>
public class ActivityTaskData : JsonInterface, IComparable<ActivityTaskData>
{
    /// <summary>
    /// Claim states stored in isaward; the values start at 2, so a 0 from a missing key matches
    /// none of them.
    /// </summary>
    public enum ActivityIsAward
    {
        NoAward = 2,    // 不可领取
        HaveAward = 3,  // 可领取
        HadAward = 4,   // 已领取
    }

    public int step_id;
    public int target;
    public int finish;
    public string msg;
    public string btn3desc;
    public int btnCode;
    public int btnCode2;
    /// <summary>
    /// Raw claim state from "isaward"; compare it against the ActivityIsAward values.
    /// </summary>
    public int isaward;
    public string stepdesc;

    /// <summary>
    /// Added to by Decode in the order hd, chips, gift; nothing clears it, so a second Decode into
    /// the same object adds the rewards again.
    /// </summary>
    public List<ActRewardData> rewardDatas = new List<ActRewardData>();

    public string img_url;

    public ActivityTaskData() { }

    public override bool Decode(JsonData jobj)
    {
        if (jobj == null || jobj.IsObject == false)
            return false;

        string keyName = "step";
        step_id = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "btn";
        btnCode = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "btn2";
        btnCode2 = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "isaward";
        isaward = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "stepdesc";
        stepdesc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "target";
        target = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "finish";
        finish = JsonHelper.GetIntFromObj(jobj, keyName, 0);

        keyName = "msg";
        msg = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "btndesc";
        btn3desc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "img_url";
        img_url = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        // The reward object may hold any mix of three groups, and each group that is present adds
        // entries with a fixed reward_type.
        keyName = "reward";
        if (jobj.Keys.Contains(keyName))
        {
            if (jobj[keyName].Keys.Contains("hd") && jobj[keyName]["hd"].IsArray)
            {
                for (int i = 0; i < jobj[keyName]["hd"].Count; i++)
                {
                    var rewardJson = jobj[keyName]["hd"][i];
                    var reward = new ActRewardData();

                    // Prop rewards set id and desc only when those keys exist; otherwise the
                    // defaults 0 and null remain.
                    reward.reward_type = CommonRewardType.Prop;
                    if (rewardJson.Keys.Contains("id"))
                    {
                        reward.reward_id = JsonHelper.GetIntFromObj(rewardJson, "id");
                    }
                    if (rewardJson.Keys.Contains("desc"))
                    {
                        reward.reward_desc = JsonHelper.GetStringFromObj(rewardJson, "desc");

                    }

                    rewardDatas.Add(reward);
                }
            }

            if (jobj[keyName].Keys.Contains("chips"))
            {
                var reward = new ActRewardData();

                // Chips form a single reward with id 1 whose description is the amount as text;
                // chips 5000 gives reward_desc "5000".
                reward.reward_type = CommonRewardType.Chip;
                reward.reward_id = 1;
                reward.reward_desc = Convert.ToString(JsonHelper.GetDoubleFromObj(jobj[keyName], "chips"));

                rewardDatas.Add(reward);

            }

            if (jobj[keyName].Keys.Contains("gift") && jobj[keyName]["gift"].IsArray)
            {
                for (int i = 0; i < jobj[keyName]["gift"].Count; i++)
                {
                    var rewardJson = jobj[keyName]["gift"][i];
                    var reward = new ActRewardData();

                    // Gift rewards also carry an image URL, unlike props and chips.
                    reward.reward_type = CommonRewardType.Gift;
                    reward.reward_id = JsonHelper.GetIntFromObj(rewardJson, "id");
                    reward.reward_desc = JsonHelper.GetStringFromObj(rewardJson, "desc");
                    reward.reward_imgurl = JsonHelper.GetStringFromObj(rewardJson, "imgurl");

                    rewardDatas.Add(reward);
                }
            }

        }

        return true;
    }

    /// <summary>
    /// Orders tasks claimable (3) first, then not yet claimable (2), then already claimed (4,
    /// remapped to 1 so it sorts after 2), and breaks ties by ascending step_id. Example: step
    /// 1/isaward 4, step 2/isaward 2 and step 3/isaward 3 sort as steps 3, 2, 1.
    /// </summary>
    public int CompareTo(ActivityTaskData other)
    {
        int thisIsaward = this.isaward == (int)ActivityIsAward.HadAward ? 1 : this.isaward;
        int thatIsaward = other.isaward == (int)ActivityIsAward.HadAward ? 1 : other.isaward;

        if (thisIsaward == thatIsaward)
        {
            return this.step_id.CompareTo(other.step_id);
        }
        else
        {
            // The arguments are swapped so that higher mapped values come first.
            return thatIsaward.CompareTo(thisIsaward);
        }
    }
}

/// <summary>
/// Reward entry used both for activity-level awards and for task rewards.
/// </summary>
public class ActRewardData : JsonInterface
{
    /// <summary>
    /// 奖励种类
    /// </summary>
    public CommonRewardType reward_type;

    /// <summary>
    /// 奖励id,如果是道具，应也为道具id
    /// </summary>
    public int reward_id;

    /// <summary>
    /// 奖励描述
    /// </summary>
    public string reward_desc;


    /// <summary>
    /// 奖励描述2
    /// </summary>
    public string reward_desc2;

    /// <summary>
    /// 可能相同的奖励数，比如gift,
    /// </summary>
    public int reward_number;


    /// <summary>
    /// 奖励url
    /// </summary>
    public string reward_imgurl;

    /// <summary>
    /// 奖励url
    /// </summary>
    public string reward_imgurl2;

    /// <summary>
    /// 排名描述,非排名活动为空
    /// </summary>
    public string reward_rankdesc;

    public ActRewardData() { }

    /// <summary>
    /// Reads only the description, image and rank strings. reward_type, reward_id and reward_number
    /// keep whatever the caller set, which for ActivityCenterData.fameAwards means their defaults.
    /// </summary>
    public override bool Decode(JsonData jobj)
    {
        if (jobj == null || jobj.IsObject == false)
            return false;

        string keyName = "desc";
        reward_desc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "desc2";
        reward_desc2 = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "imgurl";
        reward_imgurl = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "imgurl2";
        reward_imgurl2 = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        keyName = "rankdesc";
        reward_rankdesc = JsonHelper.GetStringFromObj(jobj, keyName, string.Empty);

        return true;
    }
}
