/*
 * Holds one gift record as sent by the server, used both for a user's owned gifts and for the shop
 * list. Decode reads a JSON object with single-letter keys into the fields, fills the per-duration
 * price list, and derives the original price from the discount. It returns false when the data is
 * not an object or when any read throws. The constructor calls Clear, and CompareTo orders records
 * by their gift type text so a list of them can be sorted.
 */
using System;
using System.Collections.Generic;
using Gaple;
using LitJson;
using ObdaVel.Json;
using UnityEngine;

namespace ObdaVel.BagSystem
{
    /// <summary>
    /// One purchasable duration and its price, read from one entry of the x array.
    /// </summary>
    public class GiftTimeItemData
    {
        public int m_time = 0; //有效时间
        public ulong m_price = 0; //价格
    }

    public class GiftBaseInfo : JsonInterface, System.IComparable<GiftBaseInfo> 
    {
        //用户拥有项字段
        public int m_row_id = 0;                  //行号
        public int m_gift_id = 0;                 //礼物ID
        public string m_gift_type = string.Empty;//礼物类型
        public int m_gift_paytype = 0;            //支付类型 
        public string m_gift_name = string.Empty;//礼物名称
        public ulong m_original_price = 0;        //originalPrice原价
        public ulong m_gift_price = 0;            //giftPrice礼物最终价格(应付价格)
        public float m_buy_discount = 0;          //购买折扣
        public bool m_can_sold = false;           //soled是否允许出售
        public float m_sold_discount = 0;         //出售折扣
        public ulong m_sell_price = 0;            //卖出金额（金币数量）
        public int m_valid_time = 0;              //有效时间（单位是秒）
        public int m_add_charm = 0;               //添加魅力值
        public int m_image_id = 0;                //图片地址
        public bool m_is_using = false;           //isUsed是否使用中
        public int m_is_visible = 0;              //isVisible是否可见
        public int m_gift_buy_time = 0;           //购买时间
        public int m_gift_due_time = 0;           //到期时间
        public int m_last_time = 0;               //剩余时间（存在始终为-1）
        public string m_imgUrl = string.Empty;    //图片url

        //商城礼物使用字段
        public List<GiftTimeItemData> m_arr_gift_time = new List<GiftTimeItemData>(); //timeAndPrice礼物时间和实际用户支持不同商品购买时间列表
        public int m_gift_model = 0;// 普通0，特效1
        public int m_gift_icon_Type = 0; //商城礼物图标类型  1热门 2新品 3限时 4超值
        public int m_gift_count_num = 0;   //礼物个数

        public GiftBaseInfo()
        {
            Clear();
        }

        public override void Clear()
        {
            m_row_id = 0;
            m_gift_id = 0;
            m_gift_type = string.Empty;
            m_gift_paytype = 0;
            m_gift_name = string.Empty;
            m_original_price = 0;
            m_gift_price = 0;
            m_buy_discount = 0;
            m_can_sold = false;
            m_sold_discount = 0;
            m_valid_time = 0;
            m_add_charm = 0;
            m_image_id = 0;
            m_is_using = false;
            m_is_visible = 0;
            m_gift_buy_time = 0;
            m_gift_due_time = 0;
            m_last_time = 0;
            m_imgUrl = string.Empty;
            m_gift_model = 0;
            m_gift_icon_Type = 0;
            m_gift_count_num = 0;
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                // Anything but a JSON object is rejected before any field changes, so the record
                // keeps its earlier values.
                if (data == null || data.IsObject == false)
                    return false;
              
                //a.礼物ID
                string key = "a";
                m_gift_id = JsonHelper.GetIntFromObj(data, key);
                //b.礼物类型
                key = "b";
                // b is read only when present, so a missing key leaves m_gift_type as it was
                // (empty after Clear).
                if (data.Keys.Contains(key))
                    m_gift_type = JsonHelper.GetStringFromObj(data, key);
                //c.礼物支付类型
                key = "c";
                m_gift_paytype = JsonHelper.GetIntFromObj(data, key);
                //d.礼物名称
                key = "d";
                m_gift_name = JsonHelper.GetStringFromObj(data, key);
                //e.礼物价格
                key = "e";
                m_gift_price = JsonHelper.GetUint64FromObj(data, key);
                //f.礼物打折
                key = "f";
                // The discount is read as an integer percentage and kept in a float for the
                // original price formula below.
                m_buy_discount = JsonHelper.GetIntFromObj(data, key);
                //g.礼物可否售卖
                key = "g";
                // Only the value 1 counts as true; 0, 2 or any other value gives false.
                m_can_sold = (JsonHelper.GetIntFromObj(data, key) == 1) ? true : false;
                //h.礼物出售折扣
                key = "h";
                m_sold_discount = (float)JsonHelper.GetDoubleFromObj(data, key);
                //i.礼物有效期
                key = "i";
                m_valid_time = JsonHelper.GetIntFromObj(data, key);
                //j.礼物魅力增加值
                key = "j";
                m_add_charm = JsonHelper.GetIntFromObj(data, key);
                //k.礼物图像id
                key = "k";
                m_image_id = JsonHelper.GetIntFromObj(data, key);
                //l.礼物行数
                key = "l";
                m_row_id = JsonHelper.GetIntFromObj(data, key);
                //m.礼物是否启用
                key = "m";
                m_is_using = (JsonHelper.GetIntFromObj(data, key) == 1) ? true : false;
                //n.礼物购买时间
                key = "n";
                m_gift_buy_time = JsonHelper.GetIntFromObj(data, key);
                //o.礼物截至时间
                key = "o";
                m_gift_due_time = JsonHelper.GetIntFromObj(data, key);
                //p.礼物订单剩余秒数
                key = "p";
                m_last_time = JsonHelper.GetIntFromObj(data, key);
                //q.礼物图片URL
                key = "q";
                m_imgUrl = JsonHelper.GetStringFromObj(data, key);
                //r.礼物类型
                key = "r";
                // r is read after b, so when both keys are present r wins.
                if (data.Keys.Contains(key))
                    m_gift_type = JsonHelper.GetStringFromObj(data, key);
                //s.商城内礼物图标类型
                key = "s";
                m_gift_icon_Type = JsonHelper.GetIntFromObj(data, key);
                //t.商城内礼物模型类型
                key = "t";
                //u.价格
                key = "u";
                //w.礼物出售价格
                key = "w";
                m_sell_price = JsonHelper.GetUint64FromObj(data, key);
                //v.礼物数量
                key = "v";
                m_gift_count_num = JsonHelper.GetIntFromObj(data, key);
                //x.礼物配置信息表
                key = "x";
                // Each entry carries its own a (duration) and b (price) keys, and the key variable
                // is reused for those reads.
                List<JsonData> time_arr = JsonHelper.GetListFromObj(data, key);
                if (time_arr != null)
                {
                    for (int i = 0; i < time_arr.Count; i++)
                    {
                        JsonData time_item = time_arr[i];
                        key = "a";
                        int gift_time = JsonHelper.GetIntFromObj(time_item, key);
                        key = "b";
                        ulong gift_price = JsonHelper.GetUint64FromObj(time_item, key);

                        GiftTimeItemData itemData = new GiftTimeItemData();
                        itemData.m_time = gift_time;
                        itemData.m_price = gift_price;
                        m_arr_gift_time.Add(itemData);

                        // The first duration's price replaces the price read from e, so when x is
                        // present the shop price is that of its first entry; for example x =
                        // [{a:7,b:300},{a:30,b:1000}] gives m_gift_price 300.
                        if (i == 0)
                        {
                            m_gift_price = gift_price;
                        }
                    }
                }

                // The discount is the percent taken off, so the original price is the price divided
                // by (100 - discount)/100, for example 800 with 20 gives 1000; a discount of 0 leaves
                // the original price at 0.
                if (m_buy_discount != 0)
                {
                    // The float result is truncated by the cast: 500 with a discount of 30 gives
                    // 50000 / 70 = 714.28..., stored as 714.
                    m_original_price = (ulong)(((float)m_gift_price) * 100f / (100f - m_buy_discount));
                }

                return true;
            }
            catch (Exception excep)
            {
                // Fields read before the exception keep their new values; the caller only sees
                // false.
                TFDebugLog.Exception(excep);
            }
            return false;
        }

        public int CompareTo(GiftBaseInfo other)
        {
            // A null type is compared exactly as an empty one.
            string strThis = string.IsNullOrEmpty(m_gift_type) ? string.Empty : m_gift_type;
            string strOther = string.IsNullOrEmpty(other.m_gift_type) ? string.Empty : other.m_gift_type;

            // string.CompareTo is culture-sensitive, so the sort order can depend on the current
            // culture.
            return strThis.CompareTo(strOther);
        }
    }
}
