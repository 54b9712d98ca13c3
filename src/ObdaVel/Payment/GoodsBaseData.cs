/*
 * Describes one store goods item as the server sends it and derives display and price values from
 * it. Decode copies only the keys present in a JSON object onto the fields, so a fresh object
 * keeps the Clear defaults for missing keys and a reused one keeps its earlier values. The get
 * methods then combine the fields: the common discount in whole percent and the VIP discount in
 * hundredths of a percent give the display text and the total amount granted, and the price text
 * plus a tax rate gives the charged price. All of them are virtual, so subclasses such as
 * PayChipData can change them.
 */
using System;
using LitJson;
using Gaple;

using ObdaVel.Json;

namespace ObdaVel.Payment
{
    public class GoodsBaseData : JsonInterface
    {
        public StoreGoodsType m_goods_type = StoreGoodsType.GOODS_TYPE_CHIP;         
        public StoreChannelType m_by_channel = StoreChannelType.STORE_CHANNEL_GOOGLE;           
        public StoreMerchantType m_by_merchant = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;   
        public StorePayType m_pay_type = StorePayType.PAY_TYPE_GOOGLE_PLAY;              
        public int m_goods_id = 0;                   
        public string m_goods_prices = string.Empty;   
        public int m_discount = 0;
        public long m_goods_num = 0;

        public int m_img_id = 0;
        public string m_marketProductID = string.Empty;
        /// <summary>
        /// Percent added on top of the price in getRealPrice, read from the tax_rate key.
        /// </summary>
        public int m_goodPriceRate = 0;
        public string m_flagIcon = string.Empty;
        public string m_priceRatioDesc = string.Empty;
        public string m_goodsExtraLogoUrl = string.Empty;

        /// <summary>
        /// VIP bonus in hundredths of a percent: 50 means 0.5, because getVipDiscountPercent
        /// divides it by 100.
        /// </summary>
        public int m_vipDiscount = 0;
        public string m_unit = string.Empty;


        #region Interface

        public GoodsBaseData()
        {
            Clear();
        }

        public override void Clear()
        {
            m_goods_type = StoreGoodsType.GOODS_TYPE_CHIP;
            m_by_channel = StoreChannelType.STORE_CHANNEL_GOOGLE;
            m_by_merchant = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
            m_pay_type = StorePayType.PAY_TYPE_GOOGLE_PLAY;
            m_goods_id = 0;
            m_goods_prices = string.Empty;
            m_discount = 0;
            m_goods_num = 0;
            m_img_id = 0;
            m_marketProductID = string.Empty;
            m_goodPriceRate = 0;
            m_flagIcon = string.Empty;
            m_priceRatioDesc = string.Empty;
            m_goodsExtraLogoUrl = string.Empty;
            m_vipDiscount = 0;
            m_unit = string.Empty;
        }

        // 请求到的道具可以从JsonData进行聚合.
        public override bool Decode(JsonData data)
        {
            try
            {
                // Null or non-object input returns false with no field changed.
                if (null == data || !data.IsObject)
                {
                    return false;
                }


                // Each key is tested before it is read, so an absent key never overwrites a field.
                // JSON names don't match field names one to one: chips_num fills m_goods_num,
                // tax_rate fills m_goodPriceRate, label fills m_flagIcon and matrix fills
                // m_priceRatioDesc.
                string key = "goods_type";
                if (data.Keys.Contains(key))
                {
                    m_goods_type = (StoreGoodsType)JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "by_channel";
                if (data.Keys.Contains(key))
                {
                    m_by_channel = (StoreChannelType)JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "by_merchant";
                if (data.Keys.Contains(key))
                {
                    m_by_merchant = (StoreMerchantType)JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "pay_type";
                if (data.Keys.Contains(key))
                {
                    m_pay_type = (StorePayType)JsonHelper.GetIntFromObj(data, key, 0); ;
                }

                key = "goods_id";
                if (data.Keys.Contains(key))
                {
                    m_goods_id = JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "goods_price";
                if (data.Keys.Contains(key))
                {
                    m_goods_prices = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "buy_discount";
                if (data.Keys.Contains(key))
                {
                    m_discount = JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "chips_num";
                if (data.Keys.Contains(key))
                {
                    m_goods_num = JsonHelper.GetInt64FromObj(data, key, 0);
                }

                key = "image_id";
                if (data.Keys.Contains(key))
                {
                    m_img_id = JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "marketProductID";
                if (data.Keys.Contains(key))
                {
                    m_marketProductID = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "tax_rate";
                if (data.Keys.Contains(key))
                {
                    m_goodPriceRate = JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "label";
                if (data.Keys.Contains(key))
                {
                    m_flagIcon = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "matrix";
                if (data.Keys.Contains(key))
                {
                    m_priceRatioDesc = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "isbox";
                if (data.Keys.Contains(key))
                {
                    m_goodsExtraLogoUrl = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                key = "vip";
                if (data.Keys.Contains(key))
                {
                    m_vipDiscount = JsonHelper.GetIntFromObj(data, key, 0);
                }

                key = "unit";
                if (data.Keys.Contains(key))
                {
                    m_unit = JsonHelper.GetStringFromObj(data, key, string.Empty);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turns into false; fields assigned before it keep
                // their new values.
                string msg = (ex.Message != null) ? (ex.Message) : "empty exception msg";
                
                TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", msg);
            }

            return false;
        }

        public virtual string getFlagIconByUrl()
        {
            // Appends the label text to a fixed prefix, so label "hot" gives
            // chip_item_flagIcon_hot.
            return "chip_item_flagIcon_" + m_flagIcon;
        }

        public virtual string getTotalDiscoutPercent()
        {
            // Adds the whole-percent discount to the VIP hundredths: m_discount 10 and
            // m_vipDiscount 50 give 10.5. Convert.ToString formats it with the current culture's
            // decimal separator.
            double totalPercnet = (double)m_discount + (double)m_vipDiscount*1.0f/100.0f;
            return Convert.ToString(totalPercnet);
        }

        public virtual int getCommonDiscountPercent()
        {
            return m_discount;
        }

        public virtual string getVipDiscountPercent()
        {
            // m_vipDiscount 50 gives 0.5 and zero gives 0, both formatted as text with the current
            // culture.
            return Convert.ToString((double)m_vipDiscount * 1.0 / 100.0);
        }

        public virtual long getTotalGoodsNum()
        {
            // Adds the bonus amount, rounded up, to the base amount. It works in hundredths of a
            // percent (discount*100 + vip, over 10000) to stay in integers. Example: 333 items,
            // discount 10, vip 0 gives 333*1000 = 333000; /10000 = 33 with remainder 3000 > 0, so
            // 1 more, total 333+34 = 367. With 1000 items, discount 10 and vip 50: 1000*1050/10000
            // = 105 exactly, total 1105.
            return m_goods_num + m_goods_num * (m_discount * 100 + m_vipDiscount) / 10000 + ((m_goods_num * (m_discount * 100 + m_vipDiscount) % 10000) > 0 ? 1 : 0);
        }

        public virtual long getRealPrice()
        {
            // Convert.ToInt64 throws FormatException when the price text is not a whole number,
            // and nothing here catches it.
            long origPrice = Convert.ToInt64(m_goods_prices);
            // Tax is added with integer division, so it truncates: price 999 at rate 10 gives 999
            // + 99 = 1098.
            return origPrice + origPrice * m_goodPriceRate/100;
        }
        #endregion

    }

}
