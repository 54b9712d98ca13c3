/*
 * Keeps the store's in-memory payment state: merchants, goods, order history, per-merchant
 * discounts, a maximum discount and an unlock flag. Each Set method empties the held collection
 * and copies the entries in, so the container belongs to the model while the items are shared with
 * the caller. Each Get method returns the held collection itself, so changes made through it reach
 * the model. The merchant and history lists start as null and are created on the first Set; the
 * goods list and discount map exist from construction.
 */
using System;
using System.Collections.Generic;

namespace ObdaVel.Payment
{
    public class PaymentModel : IPaymentModel
    {
        #region New Struct Merchant and Goods DataList
        /// <summary>
        /// Null until SetMerchantDatas is first called with a non-null list, so readers must handle
        /// null.
        /// </summary>
        public List<MerchantData> m_arrMerchantDatas;
        public List<PayChipData> m_arrGoodsDatas = new List<PayChipData>();

        public List<PayHistoryData> m_arrHistoryDatas;
        public Dictionary<StoreMerchantType, int> m_arrChannelDiscounts = new Dictionary<StoreMerchantType, int>(); // key:by_merchant, value:buy_discount
        public int m_nMaxDiscount = 0;
        private bool m_bIsUnlockLimit = false;
        #endregion
        #region //Interface begin
        public PaymentModel()
        {

        }

        /// <summary>
        /// Linear search that returns the first merchant whose m_payMerchant matches, skipping null
        /// entries. It returns null when the list is missing or nothing matches.
        /// </summary>
        public MerchantData GetMerchantDataByType(StoreMerchantType type)
        {
            if (m_arrMerchantDatas == null)
            {
                return null;
            }
            for (int i = 0; i < m_arrMerchantDatas.Count;++i )
            {
                MerchantData data = m_arrMerchantDatas[i];
                if (data == null)
                {
                    continue;
                }
                if (data.m_payMerchant == type)
                {
                    return data;
                }
            }
            return null;
        }

        public bool IsUnlockLimit()
        {
            return m_bIsUnlockLimit;
        }

        public void SetUnlockLimit(bool bValue)
        {
            m_bIsUnlockLimit = bValue;
        }

        public void SetChannelDiscounts(Dictionary<StoreMerchantType, int> arrChannelDiscounts)
        {
            // Dictionary.Equals is reference equality here, so this skips the copy only when the
            // caller passes the model's own dictionary. Without it, Clear would empty the source
            // before copying, and the map would end up empty.
            if (arrChannelDiscounts == null || arrChannelDiscounts.Equals(m_arrChannelDiscounts))
            {
                return;
            }

            if (m_arrChannelDiscounts == null)
            {
                return;
            }

            m_arrChannelDiscounts.Clear();
            // Copies by key into the model's own dictionary, so later changes to the caller's
            // dictionary do not reach the model.
            List<StoreMerchantType> list_key = new List<StoreMerchantType>(arrChannelDiscounts.Keys);
            foreach (StoreMerchantType key in list_key)
            {
                m_arrChannelDiscounts.Add(key, arrChannelDiscounts[key]);
            }
        }
        /// <summary>
        /// 获取渠道组合信息列表
        /// </summary>
        public Dictionary<StoreMerchantType, int> GetChannelDiscounts()
        {
            return m_arrChannelDiscounts;
        }

        public void SetMaxDiscount(int nMaxDiscount)
        {
            m_nMaxDiscount = nMaxDiscount;
        }

        public int GetMaxDiscount()
        {
            return m_nMaxDiscount;
        }

        #region New Struct MerchantData Operation
        /// <summary>
        /// 写商家信息
        /// </summary>
        public void SetMerchantDatas(List<MerchantData> arrDatas)
        {
            // The old entries are cleared before the null check. Passing null therefore empties an
            // existing list, but leaves the field null if the list never existed.
            ClearMerchantDatas();

            if (arrDatas == null)
            {
                return;
            }

            if (m_arrMerchantDatas == null)
            {
                m_arrMerchantDatas = new List<MerchantData>();
            }

            foreach (MerchantData data in arrDatas)
            {
                m_arrMerchantDatas.Add(data);
            }
        }

        /// <summary>
        /// 获取商家信息列表
        /// </summary>
        public List<MerchantData> GetMerchantDatas()
        {
            return m_arrMerchantDatas;
        }

        /// <summary>
        /// 清除商家信息列表
        /// </summary>
        public void ClearMerchantDatas()
        {
            if (m_arrMerchantDatas != null)
            {
                m_arrMerchantDatas.Clear();
            }
        }
        #endregion
        #region New Struct GoodsData Operation
        /// <summary>
        /// 写道具信息
        /// </summary>
        public void SetGoodsDatas(List<PayChipData> arrDatas)
        {
            // Same self-copy guard as SetChannelDiscounts: passing back the list returned by
            // GetAllGoodsDatas does nothing instead of emptying it.
            if (arrDatas == null || arrDatas.Equals(m_arrGoodsDatas))
            {
                return;
            }

            ClearGoodsDatas();

            foreach (PayChipData data in arrDatas)
            {
                m_arrGoodsDatas.Add(data);
            }
        }

        /// <summary>
        /// 获取道具信息列表
        /// </summary>
        public List<PayChipData> GetAllGoodsDatas()
        {
            return m_arrGoodsDatas;
        }

        /// <summary>
        /// 清除道具信息列表
        /// </summary>
        public void ClearGoodsDatas()
        {
            if (m_arrGoodsDatas != null)
            {
                m_arrGoodsDatas.Clear();
            }
        }

        public bool IsHasGoodsDatas()
        {
            return (m_arrGoodsDatas != null && m_arrGoodsDatas.Count > 0);
        }

        /// <summary>
        /// Returns a new list of the goods matching both the merchant and the pay type. The list is
        /// empty when none match and null only when the goods field is null. The entries are the
        /// same objects the model holds.
        /// </summary>
        public List<PayChipData> GetGoodsDatasByMerchant(StoreMerchantType mType, StorePayType pType)
        {
            if (m_arrGoodsDatas == null)
            {
                return null;
            }

            List<PayChipData> arrRetGoodsData = new List<PayChipData>();
            foreach (PayChipData data in m_arrGoodsDatas)
            {
                if (data.m_pay_type == pType && data.m_by_merchant == mType)
                {
                    arrRetGoodsData.Add(data);
                }
            }

            return arrRetGoodsData;
        }
        #endregion
        #region HistoryList
        /// <summary>
        /// 写历史订单
        /// </summary>
        public void SetHistoryDatas(List<PayHistoryData> arrDatas)
        {
            // Unlike SetMerchantDatas, the list is created before the null check, so after any
            // call, even with null, GetHistoryDatas returns a non-null list.
            if (m_arrHistoryDatas == null)
            {
                m_arrHistoryDatas = new List<PayHistoryData>();
            }
            m_arrHistoryDatas.Clear();

            if (arrDatas == null)
            {
                return;
            }


            foreach (PayHistoryData data in arrDatas)
            {
                m_arrHistoryDatas.Add(data);
            }
        }

        /// <summary>
        /// 获取历史账单信息
        /// </summary>
        public List<PayHistoryData> GetHistoryDatas()
        {
            return m_arrHistoryDatas;
        }

        /// <summary>
        /// 清除历史账单信息
        /// </summary>
        public void ClearHistoryDatas()
        {
            if (m_arrHistoryDatas != null)
            {
                m_arrHistoryDatas.Clear();
            }
        }
        #endregion

        #endregion //Interface end
    }
}
