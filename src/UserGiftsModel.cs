/*
 * Keeps the user's owned gifts in memory, together with the screen from which the gift list was
 * opened. Lookups scan the list linearly by gift id, row id or in-use flag. Purchases and sales
 * update entries in place, and a repeated purchase merges into the existing record instead of
 * adding a second one. An m_last_time of -1 marks a permanent gift, which decides how purchases
 * merge and what isHoldPermanentGift reports.
 */
using UnityEngine;
using System.Collections.Generic;
using Gaple;
using System;
using LitJson;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.BagSystem;

public class UserGiftsModel : IUserGiftsModel
{
    public EntryUserGiftsStatus m_entryStatus;
    /// <summary>
    /// Holds the same GiftBaseInfo objects the caller passed in, so edits through a returned record
    /// change the model.
    /// </summary>
    private List<GiftBaseInfo> m_arrDatas = new List<GiftBaseInfo>();

    public void Clear()
    {
        m_arrDatas.Clear();
        // Clearing also resets the entry point to the personal center.
        m_entryStatus = EntryUserGiftsStatus.Entry_PersonalCenter;
    }

    public void SetUserGiftsEntry(EntryUserGiftsStatus status)
    {
        m_entryStatus = status;
    }

    public EntryUserGiftsStatus GetUserGiftsEntry()
    {
        return m_entryStatus;
    }

    /// <summary>
    /// Copies the references into the existing list; a null input leaves the list empty.
    /// </summary>
    public void SetAllGiftsDatas(List<GiftBaseInfo> datas)
    {
        m_arrDatas.Clear();

        if (datas == null)
            return;

        if (m_arrDatas == null)
        {
            m_arrDatas = new List<GiftBaseInfo>();
        }

        for (int i = 0; i < datas.Count; i++)
        {
            m_arrDatas.Add(datas[i]);
        }
    }


    public List<GiftBaseInfo> GetAllGiftsDatas()
    {
        // Returns the live list, not a copy. SortAllData later swaps in a new list, so a list
        // obtained before sorting no longer reflects the model.
        return m_arrDatas;
    }

    /// <summary>
    /// Returns the first match, or null when the id is absent.
    /// </summary>
    public GiftBaseInfo GetGiftDataByGiftId(int giftId)
    {
        for (int i = 0; i < m_arrDatas.Count; i++)
        {
            GiftBaseInfo item = m_arrDatas[i];
            if (item.m_gift_id == giftId)
            {
                return item;
            }
        }

        return null;
    }

    //插入礼物数据
    public void AddGiftData(GiftBaseInfo giftInfo)
    {
        int giftId = giftInfo.m_gift_id;
        GiftBaseInfo findInfo = GetGiftDataByGiftId(giftId);
        //判断是否有已经购买的礼物
        if (findInfo != null)
        {
            //已存礼物使用状态刷新
            findInfo.m_is_using = giftInfo.m_is_using;
            //已存礼物"永久礼物"状态 or 当前购买礼物"永久礼物"状态
            if (findInfo.m_last_time != -1 && giftInfo.m_last_time != -1)
            {
                // Two timed gifts add their remaining seconds: 3600 left plus a purchase of 7200
                // gives 10800.
                findInfo.m_last_time += giftInfo.m_last_time;
            }
            //已存礼物限时存在 and 当前购买礼物"永久礼物"
            else
            {
                // If either side is permanent, the new purchase's time replaces the stored one and
                // the count rises by one.
                findInfo.m_last_time = giftInfo.m_last_time;
                findInfo.m_gift_count_num++;
            }
        }
        else
        {
            m_arrDatas.Add(giftInfo);
        }
    }

    //获取礼物数据
    public GiftBaseInfo GetGiftData(int rowId)
    {
        if (m_arrDatas != null && m_arrDatas.Count > 0)
        {
            for (int i = 0; i < m_arrDatas.Count; i++)
            {
                if (m_arrDatas[i].m_row_id == rowId)
                {
                    return m_arrDatas[i];
                }
            }
        }
        return null;
    }

    //删除礼物对应数量
    public void DeleteGiftCount(int giftId, int number)
    {
        if (m_arrDatas == null || m_arrDatas.Count <= 0)
            return;

        for (int i = 0; i < m_arrDatas.Count; i++)
        {
            // Selling fewer than the held count lowers it (5 held, 2 sold leaves 3). Selling
            // exactly the held count removes the record, and selling more changes nothing.
            if (m_arrDatas[i].m_gift_id == giftId)
            {
                //如果礼物数量大于卖出礼物个数
                if (m_arrDatas[i].m_gift_count_num > number)
                {
                    m_arrDatas[i].m_gift_count_num -= number;
                }
                //相同数量礼物直接删除
                else if (m_arrDatas[i].m_gift_count_num == number)
                {
                    DeleteGift(giftId);
                }
            }
        }
    }

    //删除单个礼物
    public void DeleteGift(int giftId)
    {
        if (m_arrDatas != null && m_arrDatas.Count > 0)
        {
            for (int i = 0; i < m_arrDatas.Count; i++)
            {
                if (m_arrDatas[i].m_gift_id != giftId)
                    continue;

                m_arrDatas.RemoveAt(i);
            }
        }
    }

    //重置所有礼物显示状态
    public void ResetAllShowed()
    {
        if (m_arrDatas != null && m_arrDatas.Count > 0)
        {
            for (int i = 0; i < m_arrDatas.Count; i++)
            {
                GiftBaseInfo itemInfo = m_arrDatas[i];
                // Clears the in-use flag on every gift, so afterwards no gift is marked as in use.
                if (itemInfo.m_is_using == false)
                    continue;

                itemInfo.m_is_using = false;
            }
        }
    }

    //对列表所有礼物进行排序
    public void SortAllData()
    {
        // An empty list is left unchanged.
        if (m_arrDatas == null || m_arrDatas.Count <= 0)
            return;
        List<GiftBaseInfo> arrDatas = new List<GiftBaseInfo>();

        // The first gift in use is placed at the front, followed by the gifts not in use in their
        // current order.
        for (int i = 0; i < m_arrDatas.Count; i++)
        {
            GiftBaseInfo dataInfo = m_arrDatas[i];
            if (dataInfo.m_is_using == true)
            {
                arrDatas.Add(dataInfo);
                break;
            }
        }

        for (int i = 0; i < m_arrDatas.Count; i++)
        {
            if (m_arrDatas[i].m_is_using == true)
                continue;
            arrDatas.Add(m_arrDatas[i]);
        }

        m_arrDatas = arrDatas;
    }

    //获取使用中状态的礼物
    public GiftBaseInfo GetUsingGiftData()
    {
        // Returns the first gift with the in-use flag set, or null if there is none.
        if (m_arrDatas != null && m_arrDatas.Count > 0)
        {
            for (int i = 0; i < m_arrDatas.Count; i++)
            {
                GiftBaseInfo itemData = m_arrDatas[i];
                if (itemData.m_is_using == true)
                {
                    return itemData;
                }
            }
        }

        return null;
    }

    public bool isHoldPermanentGift(int giftId)
    {
        if (m_arrDatas != null && m_arrDatas.Count > 0)
        {
            for (int i = 0; i < m_arrDatas.Count; i++)
            {
                GiftBaseInfo itemInfo = m_arrDatas[i];
                // Returns true as soon as any record with this id has a remaining time of -1.
                if (itemInfo.m_gift_id != giftId || itemInfo.m_last_time != -1)
                    continue;
                return true;
            }
        }

        return false;
    }
}
