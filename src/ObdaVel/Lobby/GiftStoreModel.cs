/*
 * Holds the gift store's state between network responses and views. This state is the store gift
 * list, the tab names, the discount data, the friend and seat being sent to, and how the store was
 * entered. Discounts are written into the gift objects themselves. For that reason the list must
 * be set before SetGiftStoreDiscount is called, or the discount is dropped. Lookups scan the list
 * linearly and return null when nothing matches or the list is empty.
 */
using Gaple;
using System.Collections.Generic;
using ObdaVel.BagSystem;
using ObdaVel.FriendsSystem;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// gift store model
    /// </summary>
    public class GiftStoreModel : IGiftStoreModel
    {
        private int seatid = 0;
        private EntryGiftStoreStatus m_entryStatus = EntryGiftStoreStatus.Entry_StoreSystem;
        private GiftDiscountData m_discountData = null;
        private FriendsBaseInfo m_friendInfo = null;
        private List<string> m_arrGiftTabNames = new List<string>();
        private List<GiftBaseInfo> m_arrGiftStoreData = new List<GiftBaseInfo>();

        public GiftStoreModel() { }

        /// <summary>
        /// Tab names and the seat id are not reset here. m_arrGiftStoreData.Clear() empties the
        /// list object that was passed to SetGiftStoreListDatas, not a copy of it.
        /// </summary>
        public void Clear()
        {
            m_discountData = null;
            m_friendInfo = null;
            m_entryStatus = EntryGiftStoreStatus.Entry_StoreSystem;
            m_arrGiftStoreData.Clear();
        }

        public void SetSeatId(int seatId)
        {
            seatid = seatId;
        }
        public int GetSeatId()
        {
            return seatid;
        }
        public void SetSendFriendsInfo(FriendsBaseInfo friendInfo)
        {
            m_friendInfo = friendInfo;
        }
        public FriendsBaseInfo GetSendFriendInfo()
        {
            return m_friendInfo;
        }
        public void SetGiftStoreEntry(EntryGiftStoreStatus status)
        {
            m_entryStatus = status;
        }
        public EntryGiftStoreStatus GetGiftStoreEntry()
        {
            return m_entryStatus;
        }

        //设置商店列表数据
        public void SetGiftStoreListDatas(List<GiftBaseInfo> datas)
        {
            // A null argument keeps the previous list. Otherwise the caller's list reference is
            // stored as is, so later changes to it show through here.
            if (datas == null) return;
            if (m_arrGiftStoreData == null) m_arrGiftStoreData = new List<GiftBaseInfo>();
            m_arrGiftStoreData = datas;
        }
        //获取商店列表数据
        public List<GiftBaseInfo> GetGiftStoreListDatas()
        {
            return m_arrGiftStoreData;
        }
        /// <summary>
        /// 设置商店标签数据
        /// </summary>
        /// <param name="tabNames"></param>
        public void SetListGiftTabNames(List<string> tabNames)
        {
            // Like SetGiftStoreListDatas, a null argument is ignored and the caller's list
            // reference is kept.
            if (tabNames == null) return;
            if (m_arrGiftTabNames == null) m_arrGiftTabNames = new List<string>();
            m_arrGiftTabNames = tabNames;
        }
        /// <summary>
        /// 获取商店标签数据
        /// </summary>
        /// <returns></returns>
        public List<string> GetListGiftTabNames()
        {
            return m_arrGiftTabNames;
        }
        /// <summary>
        /// 设置商店礼物折扣信息
        /// </summary>
        /// <param name="data"></param>
        public void SetGiftStoreDiscount(GiftDiscountData data)
        {
            // When no gifts are loaded yet, the method returns before m_discountData is stored. In
            // that case GetGiftStoreDiscount keeps returning the previous value.
            if (m_arrGiftStoreData == null || data == null || m_arrGiftStoreData.Count <= 0) return;
            for (int i = 0; i < m_arrGiftStoreData.Count; i++)
            {
                // Gifts without an entry in the discount table keep their current m_buy_discount.
                if (data.m_arrDiscount.ContainsKey(m_arrGiftStoreData[i].m_gift_id))
                {
                    m_arrGiftStoreData[i].m_buy_discount = data.m_arrDiscount[m_arrGiftStoreData[i].m_gift_id];
                }
            }
            m_discountData = data;
        }
        /// <summary>
        /// 获取商店礼物折扣信息
        /// </summary>
        public GiftDiscountData GetGiftStoreDiscount()
        {
            if (m_discountData == null) return null;
            return m_discountData;
        }

        /// <summary>
        /// 根据对应的类型获取商店里边礼物
        /// </summary>
        /// <param name="type"></param>
        public List<GiftBaseInfo> GetGiftStoreDatasByType(string type)
        {
            // An empty store gives null, but a store with no gift of this type gives an empty
            // list. type must not be null, because Equals is called on it.
            if (m_arrGiftStoreData == null || m_arrGiftStoreData.Count <= 0) return null;
            List<GiftBaseInfo> arrData = new List<GiftBaseInfo>();
            for (int i = 0; i < m_arrGiftStoreData.Count; i++)
            {
                if (type.Equals(m_arrGiftStoreData[i].m_gift_type))
                {
                    arrData.Add(m_arrGiftStoreData[i]);
                }
            }
            return arrData;
        }
        /// <summary>
        /// 获取相应的礼物数据
        /// </summary>
        public GiftBaseInfo GetGiftData(int rowId)
        {
            // The first gift whose m_row_id matches is returned, so duplicate row ids resolve to
            // the earliest gift.
            if (m_arrGiftStoreData != null && m_arrGiftStoreData.Count > 0)
            {
                for (int i = 0; i < m_arrGiftStoreData.Count; i++)
                {
                    if (m_arrGiftStoreData[i].m_row_id == rowId)
                    {
                        return m_arrGiftStoreData[i];
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取相应的礼物数据
        /// </summary>
        public GiftBaseInfo GetGiftDataByGiftId(int giftId)
        {
            if (m_arrGiftStoreData != null && m_arrGiftStoreData.Count > 0)
            {
                for (int i = 0; i < m_arrGiftStoreData.Count; i++)
                {
                    if (m_arrGiftStoreData[i].m_gift_id == giftId)
                    {
                        return m_arrGiftStoreData[i];
                    }
                }
            }
            return null;
        }
    }

}
