/*
 * Parses the gift discount response into three lookup tables. The "list" array maps gift_id to its
 * Buydiscount value. The "ads" array maps a tab to its "img" address, and "tabads" maps a tab to
 * its "btnimg" address. GiftStoreModel later copies the discount table onto the loaded store
 * gifts.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;
using ObdaVel.BagSystem;

namespace ObdaVel.Lobby
{
    public class GiftDiscountData : JsonInterface
    {
        /// <summary>
        /// This field and the other scalar fields are loop scratch values; after Decode they hold
        /// only the values of the last entry read in their array.
        /// </summary>
        public int gift_id;
        public int buy_discount;        // 折扣力度

        public int tab1;                // 标签字段
        public string urlBig;           // 大图

        public int tab2;                // 标签字段
        public string urlsmall;         // 小图

        //折扣力度值
        public Dictionary<int, int> m_arrDiscount = new Dictionary<int, int>();
        // 标签 _ 图地址
        public Dictionary<int, string> m_ads = new Dictionary<int, string>();
        // 标签 _ 图地址
        public Dictionary<int, string> m_tabAds = new Dictionary<int, string>();

        public GiftDiscountData()
        {

        }

        /// <summary>
        /// Returns false only when the root is not a JSON object. Each missing or non-array section
        /// is skipped, leaving its table empty. The tables are never cleared, so each instance
        /// should decode once; a repeated key within one array makes Dictionary.Add throw.
        /// </summary>
        public override bool Decode(JsonData jobj)
        {
            if (jobj == null || jobj.IsObject == false)
                return false;
            //折扣集合（折扣力度）
            string keyName = "list";
            if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
            {
                // 数据对象
                List<JsonData> jsonList = JsonHelper.GetListFromObj(jobj, keyName, null);
                for (int i = 0; i < jsonList.Count; ++i)
                {
                    keyName = "gift_id";
                    // A missing gift_id or Buydiscount reads as 0.
                    gift_id = JsonHelper.GetIntFromObj(jsonList[i], keyName, 0);

                    keyName = "Buydiscount";
                    buy_discount = JsonHelper.GetIntFromObj(jsonList[i], keyName, 0);
                    m_arrDiscount.Add(gift_id, buy_discount);
                }
            }

            //大图
            keyName = "ads";
            if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
            {
                // 数据对象
                List<JsonData> jsonList = JsonHelper.GetListFromObj(jobj, keyName, null);
                for (int i = 0; i < jsonList.Count; ++i)
                {
                    keyName = "tab";
                    tab1 = JsonHelper.GetIntFromObj(jsonList[i], keyName, 0);

                    keyName = "img";
                    // A missing image field reads as an empty string.
                    urlBig = JsonHelper.GetStringFromObj(jsonList[i], keyName, string.Empty);
                    m_ads.Add(tab1, urlBig);
                }
            }

            keyName = "tabads";
            if (jobj.Keys.Contains(keyName) && jobj[keyName].IsArray)
            {
                // 数据对象
                List<JsonData> jsonList = JsonHelper.GetListFromObj(jobj, keyName, null);
                for (int i = 0; i < jsonList.Count; ++i)
                {
                    keyName = "tab";
                    tab2 = JsonHelper.GetIntFromObj(jsonList[i], keyName, 0);

                    keyName = "btnimg";
                    urlsmall = JsonHelper.GetStringFromObj(jsonList[i], keyName, string.Empty);
                    m_tabAds.Add(tab2, urlsmall);
                }
            }
            return true;
        }

    }

}
