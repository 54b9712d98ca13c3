/*
 * Fills a poker-play activity progress record from a JSON object. Decode first resets every field
 * through Clear, then reads each value as a string and parses it, and builds one RewardInfo for
 * each entry in the reward list. Fields that are absent or not numeric end up as zero. The
 * exception is the step, which keeps its reset value of 1.
 */
using System;
using System.Collections.Generic;
using LitJson;
using ObdaVel.Json;
using ObdaVel.Public;

public class ActivityCenterPlayPokerProgressData : JsonInterface
{
    public int m_actId;
    public string m_title;
    public int m_finish;
    public int m_target;
    public int m_rewardType;
    public int m_rewardNum;
    public int m_step;
    public List<RewardInfo> arrRewardInfo;

    public void Clear()
    {
        m_actId = 0;
        m_title = string.Empty;
        m_finish = 0;
        m_target = 0;
        m_rewardType = 0;
        m_rewardNum = 0;
        // Step starts at 1 rather than 0, and Decode replaces it only when the incoming step
        // parses as an integer.
        m_step = 1;
        arrRewardInfo = new List<RewardInfo>();
    }

    public override bool Decode(JsonData jobj)
    {
        if (null == jobj) return false;
        Clear();

        string field = "id";
        string ret = JsonHelper.GetStringFromObj(jobj, field, string.Empty);
        // int.TryParse writes 0 into the field when parsing fails, so a missing or non-numeric id
        // reads as 0; finish and target behave the same way, so "finish":"3" gives m_finish 3.
        int.TryParse(ret, out m_actId);

        field = "title";
        m_title = JsonHelper.GetStringFromObj(jobj, field, string.Empty);

        field = "step";
        ret = JsonHelper.GetStringFromObj(jobj, field, string.Empty);
        int step;
        if (int.TryParse(ret, out step)) m_step = step;

        field = "finish";
        ret = JsonHelper.GetStringFromObj(jobj, field, string.Empty);
        int.TryParse(ret, out m_finish);

        field = "target";
        ret = JsonHelper.GetStringFromObj(jobj, field, string.Empty);
        int.TryParse(ret, out m_target);

        field = "reward";
        List<JsonData> awardListInfo = JsonHelper.GetListFromObj(jobj, field, null);
        for (int i = 0; i < awardListInfo.Count; i++)
        {
            RewardInfo info = new RewardInfo();
            JsonData awardInfo = awardListInfo[i];

            field = "type";
            ret = JsonHelper.GetStringFromObj(awardInfo, field, string.Empty);
            int num = 0;
            if (int.TryParse(ret, out num))
            {
                info.m_type = (CommonRewardType)num;
            }

            field = "num";
            ret = JsonHelper.GetStringFromObj(awardInfo, field, string.Empty);
            if (!string.IsNullOrEmpty(ret))
            {
                // Chip amounts are parsed as an unsigned 64-bit count and reformatted for display,
                // while any other reward type keeps the raw string.
                info.rewardNum = info.m_type == CommonRewardType.Chip ? FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(ret)) : ret;
            }

            arrRewardInfo.Add(info);
        }

        return true;
    }
}
