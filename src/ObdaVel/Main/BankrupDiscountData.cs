/*
 * Decodes bankruptcy discount offers from JSON. The outer object holds a remaining time and, when
 * that time is positive, a list of per-merchant entries. Each merchant entry decodes its chip
 * buttons through PayChipData and computes the chip totals after discount. Decode returns false
 * when a required list is missing or an exception is caught; a single bad entry is skipped rather
 * than failing the whole decode.
 */
using System;
using System.Collections.Generic;

using Gaple;
using ObdaVel.Json;
using ObdaVel.GameCfg;
using LitJson;

using ObdaVel.Payment;

namespace ObdaVel.Main
{
    public class BankrupDiscountData : JsonInterface
    {
        /// <summary>
        /// Stays -1 until Decode runs; after Decode it is 0 if remaining_time is missing or not an
        /// integer, because TryParse writes 0 on failure.
        /// </summary>
        public int m_outTime;    //最终保底时间(单位s)
        public List<BankrupDiscountMerchantInfo> m_merchantInfo;
        public BankrupDiscountData()
        {
            m_outTime = -1;
            m_merchantInfo = new List<BankrupDiscountMerchantInfo>();
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                if (null == data)
                {
                    return false;
                }

                BankrupDiscountData rel_data = new BankrupDiscountData();

                string k = "remaining_time";
                string vStr = JsonHelper.GetStringFromObj(data, k, string.Empty);
                // The time arrives as text and is parsed in place into m_outTime.
                int.TryParse(vStr, out m_outTime);
                // With no positive time, the merchant list is not read and Decode still returns
                // true with no entries added.
                if (m_outTime > 0)
                {
                    k = "list";
                    List<JsonData> listData = JsonHelper.GetListFromObj(data, k, null);
                    if (null == listData)
                    {
                        return false;
                    }
                    for (int i = 0; i < listData.Count; i++)
                    {
                        BankrupDiscountMerchantInfo item_info = new BankrupDiscountMerchantInfo();
                        JsonData item_data = listData[i];

                        if (null == item_data)
                        {
                            continue;
                        }
                        if (!item_info.Decode(item_data))
                        {
                            continue;
                        }
                        // Entries are appended to the existing list, so they add to anything
                        // already in m_merchantInfo.
                        m_merchantInfo.Add(item_info);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                string strEMsg = (e.Message != null) ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", strEMsg);
            }

            return false;
        }
    }

    public class BankrupDiscountMerchantInfo : JsonInterface
    {
        public StoreMerchantType m_merchantType;
        public int m_leftDiscount;
        public int m_rightDiscount;

        public List<BankrupDiscountMerchantBtnsInfo> m_merchantBtnsInfo;
        public BankrupDiscountMerchantInfo()
        {
            m_merchantType = StoreMerchantType.STORE_MERCHANT_TYPE_GOOGLEPLAY;
            m_leftDiscount = 0;
            m_rightDiscount = 0;
            m_merchantBtnsInfo = new List<BankrupDiscountMerchantBtnsInfo>();
        }

        public override bool Decode(JsonData data)
        {
            try
            {
                if (null == data)
                {
                    return false;
                }

                BankrupDiscountMerchantInfo info_data = new BankrupDiscountMerchantInfo();
                string k = "pay_id";
                string vStr = JsonHelper.GetStringFromObj(data, k, string.Empty);
                int vInt = 0;
                int.TryParse(vStr, out vInt);
                // pay_id is cast straight to the merchant enum; a missing or non-numeric value
                // becomes 0.
                m_merchantType = (StoreMerchantType)vInt;

                k = "chips";
                List<JsonData> btns_list = JsonHelper.GetListFromObj(data, k, null);
                if(null == btns_list)
                {
                    TFDebugLog.Error("BankruptDiscountData:Decode,btnsinfo is null!");
                    return false;
                }
                for(int i = 0; i < btns_list.Count; ++i)
                {
                    JsonData btn_info = btns_list[i];
                    if(null == btn_info)
                    {
                        continue;
                    }
                    BankrupDiscountMerchantBtnsInfo btnsinfo = new BankrupDiscountMerchantBtnsInfo();
                    PayChipData payChipData = btnsinfo.payChipData;
                    if(!payChipData.Decode(btn_info))
                    {
                        TFDebugLog.Error("BankruptDiscountData:Info.BankrupDiscountMerchantInfo,Decode failed!");
                        continue;
                    }
                    btnsinfo.image_id = payChipData.m_img_id;
                    btnsinfo.m_discount = payChipData.m_discount;
                    btnsinfo.m_chipsBeforeDiscount = Convert.ToUInt64(payChipData.m_goods_num);
                    // The discount is a percentage bonus on top. For example, 1000 chips at a
                    // discount of 20 gives 1000 * 1.2 = 1200 chips.
                    btnsinfo.m_chipsAfterDiscount = Convert.ToUInt64(btnsinfo.m_chipsBeforeDiscount * (1 + btnsinfo.m_discount / 100.0f));
                    k = "status";
                    vStr = JsonHelper.GetStringFromObj(btn_info, k, string.Empty);
                    int vInt1;
                    int.TryParse(vStr, out vInt1);
                    // Any nonzero status marks the button as purchased.
                    btnsinfo.m_bPurchased = Convert.ToBoolean(vInt1);
                    // Unit and price are copied only for buttons not yet bought; purchased buttons
                    // keep empty strings.
                    if (!btnsinfo.m_bPurchased)
                    {
                        btnsinfo.m_unit = payChipData.m_unit;
                        btnsinfo.m_price = payChipData.m_goods_prices;
                    }

                    m_merchantBtnsInfo.Add(btnsinfo);
                }

                k = "range";
                List<JsonData> range_list = JsonHelper.GetListFromObj(data, k, null);
                // Both discounts are set only when the range holds exactly two entries; otherwise
                // they stay 0.
                if(range_list.Count == 2)
                {
                    m_leftDiscount = JsonHelper.GetInt(range_list[0],0);
                    m_rightDiscount = JsonHelper.GetInt(range_list[1], 0);
                }

                return true;
            }
            catch (Exception e)
            {
                string strEMsg = (e.Message != null) ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", strEMsg);
            }

            return false;
        }

    }
    /// <summary>
    /// One purchase button of a merchant offer, with values copied from payChipData during Decode.
    /// </summary>
    public class BankrupDiscountMerchantBtnsInfo
    {
        public int image_id;
        public int m_discount;
        public ulong m_chipsBeforeDiscount;
        public ulong m_chipsAfterDiscount;
        public bool m_bPurchased;
        public string m_unit;
        public string m_price;
        public PayChipData payChipData;

        public BankrupDiscountMerchantBtnsInfo()
        {
            image_id = 0;
            m_discount = 0;
            m_chipsBeforeDiscount = 0;
            m_chipsAfterDiscount = 0;
            m_unit = string.Empty;
            m_price = string.Empty;
            m_bPurchased = false;
            payChipData = new PayChipData();
        }
    }
}
