/*
 * Data objects for the diamond winner feature. Each is filled from a LitJson object by its Decode
 * override, through JsonHelper lookups that fall back to a default when a key is absent.
 * RoomLevelData is the per-room-level record: it owns the token count, the daily counters, a list
 * of ExchangeData goods and a list of CoinGetRules. It decodes both lists by running each child's
 * Decode and keeping only the entries that succeed. The other classes describe rewards, exchange
 * records, help entries and award text. The Decode methods shown catch exceptions, log them
 * through TFDebugLog and return false.
 */
using System;
using System.Collections.Generic;
using Gaple;
using LitJson;
using ObdaVel.Json;
using UnityEngine;

namespace ObdaVel.DiamondWinner
{
    public class RoomLevelData : JsonInterface
    {
        /// <summary>
        /// Token balance at this level, set by Decode and by the main model's per-type setter.
        /// </summary>
        public ulong m_tokenNum;
        public List<ExchangeData> m_curRoomLevelItemData;
        public List<CoinGetRules> m_allRules;
        /// <summary>
        /// Daily limit and the amount already earned today; SetAlreadyGetDiamondNum in the main
        /// model adds to m_dailyTokenNum locally.
        /// </summary>
        public int m_dailyTokenLimit = 0;
        public int m_dailyTokenNum = 0;

        public RoomLevelData() { }

        /// <summary>
        /// Also creates fresh lists, so decoding again replaces the goods and rules instead of
        /// appending to them.
        /// </summary>
        public void Clear()
        {
            m_tokenNum = 0;
            m_curRoomLevelItemData = new List<ExchangeData>();
            m_allRules = new List<CoinGetRules>();
            m_dailyTokenLimit = 0;
            m_dailyTokenNum = 0;
        }
        
        public override bool Decode(JsonData data)
        {
            try
            {
                // Because clearing comes first, an exception partway through leaves only the
                // fields read before it, with the rest at their cleared values, and Decode returns
                // false.
                Clear();

                string key = "tokenNum";
                m_tokenNum = JsonHelper.GetUint64FromObj(data, key, 0);

                key = "goods";
                List<JsonData> itemData = JsonHelper.GetListFromObj(data, key, null);
                for (int i = 0; i < itemData.Count; ++i)
                {
                    ExchangeData cfg = new ExchangeData();
                    // A goods entry whose Decode fails, such as one that is not a JSON object, is
                    // dropped, and the other entries still load.
                    if (cfg.Decode(itemData[i]))
                    {
                        m_curRoomLevelItemData.Add(cfg);
                    }
                }

                key = "rules";
                List<JsonData> rulesData = JsonHelper.GetListFromObj(data, key, null);
                for (int i = 0; i < rulesData.Count; ++i)
                {
                    CoinGetRules cfg = new CoinGetRules();
                    // Rules pass through the same filter and keep their order, which matters
                    // because the blind lookup returns the first match.
                    if (cfg.Decode(rulesData[i]))
                    {
                        m_allRules.Add(cfg);
                    }
                }

                key = "dailyTokenLimit";
                m_dailyTokenLimit = JsonHelper.GetIntFromObj(data, key, 0);

                key = "dailyTokenNum";
                m_dailyTokenNum = JsonHelper.GetIntFromObj(data, key, 0);

                return true;
            }
            catch (Exception e)
            {
                // Logs and falls through to return false; callers must treat false as a possibly
                // half-filled record.
                TFDebugLog.Exception(e);
            }

            return false;
        }



    }
 
    public class CoinGetRules : JsonInterface
    {
        /// <summary>
        /// Kept as text; the main model converts it with Convert.ToUInt64 when it matches a blind,
        /// so it must hold digits only.
        /// </summary>
        public string blind;
        public int addNum;

        public CoinGetRules()
        {
        }

        public void Clear()
        {
            blind = string.Empty;
            addNum = 0;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                // Clearing before the type check means a null or non-object input leaves blind
                // empty and addNum 0 while returning false.
                Clear();

                if (data == null || !data.IsObject)
                {
                    return false;
                }

                string key = "blind";
                blind = JsonHelper.GetStringFromObj(data, key, String.Empty);

                key = "add";
                addNum = JsonHelper.GetIntFromObj(data, key, 0);

                return true;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }

    public class ExchangeData : JsonInterface
    {
        public int m_id;

        public string m_img_url;

        public string m_desc;

        public int m_limit_num;

        public int m_redeem_num;

        public string m_limit_time;

        public int m_need;

        public int m_type;

        public int m_valid_time;

        public string unit;
        
        public ExchangeData()
        {
            // Constructed items start cleared; m_limit_time is set only by Decode, so it is null
            // until then.
            Clear();
        }

        public void Clear()
        {
            m_id = 0;
            m_img_url = string.Empty;
            m_desc = string.Empty;
            m_limit_num = 0;
            // m_redeem_num 只能通过列表接口set，不能通过Clear方法重置。
            m_need = 0;
            m_type = 0;
            m_valid_time = 0;
            unit = string.Empty;
        }

        public override bool Decode(JsonData jobj)
        {
            // Unlike RoomLevelData, this does not call Clear first; every field, m_redeem_num
            // included, is still overwritten, and absent keys fall back to their defaults.
            try
            {
                if (jobj == null || !jobj.IsObject)
                {
                    return false;
                }

                string key = "rId";
                m_id = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "img";
                m_img_url = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "desc";
                m_desc = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "limit";
                m_limit_num = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "redeem";
                m_redeem_num = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "sTime";
                m_limit_time = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "need";
                m_need = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "type";
                m_type = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "validTime";
                m_valid_time = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "unit";
                unit = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                return true;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }

    public class DianmondWinnerAllUserAwardData : JsonInterface
    {
        /// <summary>
        /// Starts as an empty list so readers can iterate it before any data arrives.
        /// </summary>
        public List<string> content = new List<string>();
    }

    public class DianmondWinnerRewardData : JsonInterface
    {
        public int type;
        public string name;

        public string m_errorMsg;

        public int m_refresh;

        public string m_imgUrl;


        public DianmondWinnerRewardData()
        {
            // _Clear leaves m_refresh untouched, so it starts at the int default of 0.
            _Clear();
        }

        public void _Clear()
        {
            type = 0;
            name = String.Empty;
            m_errorMsg = string.Empty;
            m_imgUrl = string.Empty;
        }

        public override bool Decode(JsonData jobj)
        {
            // A null or non-object input returns false here, outside the try, so nothing is
            // logged.
            if (jobj == null || !jobj.IsObject)
            {
                return false;
            }

            try
            {
                string key = "type";
                // Fields are not cleared first; each key overwrites its field or sets the default,
                // and m_imgUrl is not read here, so it keeps its earlier value.
                type = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "name";
                name = JsonHelper.GetStringFromObj(jobj, key, String.Empty);

                key = "errorMsg";
                m_errorMsg = JsonHelper.GetStringFromObj(jobj, key, String.Empty);

                key = "refresh";
                m_refresh = JsonHelper.GetIntFromObj(jobj, key, 0);

                return true;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }

    //兑换记录
    public class DianmondWinnerExchangeRewardRecordData : JsonInterface
    {
        // 物品ICon
        public string m_imgUrl;

        //物品名
        public string m_name;

        //物品需要花钱多少
        public int m_cost;

        //兑换时间
        public string m_time;

        //货币Icon
        public string m_iconUrl;

        public DianmondWinnerExchangeRewardRecordData()
        {
            Clear();
        }

        public void Clear()
        {
            m_imgUrl = "0";
            m_name = string.Empty;
            m_cost = 0;
            m_time = string.Empty;
            m_iconUrl = string.Empty;
        }

        public override bool Decode(JsonData jobj)
        {
            if (jobj == null || !jobj.IsObject)
            {
                return false;
            }

            try
            {
                string key = "url";
                // The "url" key fills m_imgUrl; Decode never reads m_iconUrl, so it keeps the
                // value Clear left unless it is assigned directly.
                m_imgUrl = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "name";
                m_name = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "cost";
                m_cost = JsonHelper.GetIntFromObj(jobj, key, 0);

                key = "time";
                m_time = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                return true;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }

    //帮助信息
    public class DianmondWinnerHelpData : JsonInterface
    {
        public string m_desc;

        public string m_imgurl;

        public DianmondWinnerHelpData()
        {
            Clear();
        }

        public void Clear()
        {
            m_desc = string.Empty;
            m_imgurl = String.Empty;
        }

        public override bool Decode(JsonData jobj)
        {
            // As in the other Decode methods, invalid input returns false without logging, and the
            // fields keep their cleared values or those of an earlier decode.
            if (jobj == null || !jobj.IsObject)
            {
                return false;
            }

            try
            {
                string key = "desc";
                m_desc = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "imgUrl";
                // Missing keys give empty strings, never null.
                m_imgurl = JsonHelper.GetStringFromObj(jobj, key, String.Empty);

                return true;
            }
            catch (Exception e)
            {
                TFDebugLog.Exception(e);
            }

            return false;
        }
    }
}
