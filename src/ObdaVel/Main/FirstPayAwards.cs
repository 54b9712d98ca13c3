/*
 * Describes one first-pay reward item decoded from a JSON object and formats its quantity for
 * display. Decode reads every field as a string and then parses it, so missing or unparsable
 * numbers become 0, an empty url stays empty and an empty unit becomes null. GetNum then picks the
 * label from the type, unit and time that Decode read.
 */
using System;
using Gaple;
using LitJson;
using ObdaVel.Json;
using ObdaVel.Public;

namespace ObdaVel.Main
{
    public class FirstPayAwards : JsonInterface
    {
        /// <summary>
        /// Units are matched exactly; any other text, including a different letter case, makes
        /// GetNum log an error and return null.
        /// </summary>
        private static string unit_str = "days";
        private static string unit_str1 = "day";
        public int id;
        public int num;
        public int value;
        public CommonRewardType type;
        public string url;
        public string unit;
        public int time;

        //ctor
        public FirstPayAwards()
        {
            id = 0;
            num = 0;
            value = 0;
            type = CommonRewardType.Gift;
            url = null;
            unit = null;
            time = 0;
        }

        //format the string of num
        public string GetNum()
        {
            if (type == CommonRewardType.Chip)
            {
                // num is converted to ulong before formatting, and that conversion throws for a
                // negative num.
                return FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(num), true);
            }
            else if (type == CommonRewardType.Gift)
            {
                // A gift without a unit shows a count, for example num 5 gives "×5".
                if (unit == null)
                {
                    return "×" + num;
                }
                if (unit_str == unit || unit_str1 == unit)
                {
                    // With a day unit the label comes from time, not from num: 1 gives "1 day", 3
                    // gives "3 days", and 0 logs an error and returns null.
                    if (time == 0)
                    {
                        TFDebugLog.Error("time can not be 0 day!");
                        return null;
                    }

                    if (time == 1)
                    {
                        return "1 day";
                    }
                    return time + " days";
                }
                TFDebugLog.Error("Error unit type:", unit);
                return null;
            }
            else
            {
                // Every type other than Chip and Gift shows "×" followed by num.
                return "×" + num;
            }
        }

        public void ShowOut()
        {
            TFDebugLog.Error("type:", type, " num:", num, " value:", value);
        }

        public override bool Decode(JsonData jobj)
        {
            if (jobj == null)
            {
                return false;
            }
            try
            {
                var itemid = JsonHelper.GetStringFromObj(jobj, "id", string.Empty);
                // int.TryParse sets the field to 0 when the text is missing or not a number,
                // overwriting any earlier value.
                int.TryParse(itemid, out id);

                var itemnum = JsonHelper.GetStringFromObj(jobj, "num", string.Empty);
                int.TryParse(itemnum, out num);

                var itemvalue = JsonHelper.GetStringFromObj(jobj, "value", string.Empty);
                int.TryParse(itemvalue, out value);

                var itemtype = JsonHelper.GetStringFromObj(jobj, "type", string.Empty);
                // An unparsable type stays a chip (1).
                var typeToint = 1;
                if (!int.TryParse(itemtype, out typeToint)) typeToint = 1;
                // The cast has no range check, so an integer with no named member is kept as it is
                // and formatted by GetNum's last branch.
                type = (CommonRewardType)typeToint;

                url = JsonHelper.GetStringFromObj(jobj, "url", string.Empty);

                var itemtime = JsonHelper.GetStringFromObj(jobj, "ttl", string.Empty);
                // A missing ttl leaves time at 0, which GetNum rejects only for day units.
                if (string.Empty == itemtime || itemtime == null)
                {
                    time = 0;
                }
                else
                {
                    int.TryParse(itemtime, out time);
                }

                var itemunit = JsonHelper.GetStringFromObj(jobj, "unit", string.Empty);
                if (string.Empty == itemunit || itemunit == null)
                {
                    unit = null;
                }
                else
                {
                    unit = itemunit;
                }
                // True is returned even when some fields failed to parse; only a null object or an
                // exception gives false.
                return true;
            }
            catch (Exception e)
            {
                var exception_log = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":",
                    "Decode From JsonData Err. Exception: ", exception_log);
            }
            return false;
        }
    };
};
