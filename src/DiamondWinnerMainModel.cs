/*
 * Keeps the diamond winner state fetched from the server and answers lookups against it:
 * per-room-level records, the currency icon URL and an activity type number. Room-level records
 * sit in a list indexed by a DiamondMainItemType cast to int, and m_itemType picks the record that
 * the current-level methods use. The blind-based methods find the index through GameCfgMgr room
 * config instead.
 */
using System;
using System.Collections.Generic;
using Gaple;
using Gaple.Table;
using Newtonsoft.Json.Serialization;
using ObdaVel.DiamondWinner;
using ObdaVel.GameCfg;
using ObdaVel.Main;
using ObdaVel.Public;
using UnityEngine;
using LitJson;

public class DiamondWinnerMainModel : IDiamondWinnerMainModel
{
    private DiamondMainItemType itemType;

    private int m_type = 0;

    /// <summary>
    /// Starts as an empty object so the getters work before SetMainDatas, which swaps in the
    /// caller's instance by reference.
    /// </summary>
    private DiamondWinnerMainData mainDatas = new DiamondWinnerMainData();
    public string m_iconUrl = string.Empty;

    public DiamondWinnerMainModel()
    {
    }

    public DiamondMainItemType m_itemType { get; set; }

    public bool HasDiamonWinner { get; set; }

    #region 获取和设置HTTP请求后根据类型保存在客户端的数据

    /// <summary>
    /// 设置所有房间类型下的钻石数据
    /// </summary>
    /// <param name="datas"></param>
    public void SetMainDatas(DiamondWinnerMainData datas)
    {
        mainDatas = datas;
    }

    /// <summary>
    /// 获取所有房间类型下的钻石数据
    /// </summary>
    /// <returns></returns>
    public DiamondWinnerMainData GetMainDatas()
    {
        return mainDatas;
    }

    public void SetDiamondIconUrl(string url)
    {
        m_iconUrl = url;
    }

    public string GetDiamondIConUrl()
    {
        return m_iconUrl;
    }

    public void SetDiamondActType(int value)
    {
        m_type = value;
    }

    public int GetDiamondActType()
    {
        return m_type;
    }

    #endregion

    #region 根据DiamondWinnerMainItemType来获取相关数据

    /// <summary>
    /// 根据DiamondWinnerMainItemType来获取相应的房间数据
    /// </summary>
    /// <returns></returns>
    public RoomLevelData GetCurRoomLevelData()
    {
        return mainDatas.m_allItemData[(int)m_itemType];
    }

    #endregion

    public void SetDiamondNumByItemType(ulong num, DiamondMainItemType itemType)
    {
        int index = (int)itemType;
        // Example: with three records loaded, a type of value 1 updates record 1, while a value of
        // 3 or more, or a null record, changes nothing; the getter below applies the same checks
        // and returns 0.
        if (index >= mainDatas.m_allItemData.Count)
        {
            return;
        }

        RoomLevelData roomLevelData = mainDatas.m_allItemData[index];
        if (roomLevelData == null)
        {
            return;
        }

        roomLevelData.m_tokenNum = num;
    }

    public ulong GetDiamondNumByItemType(DiamondMainItemType itemType)
    {
        int index = (int)itemType;
        if (index >= mainDatas.m_allItemData.Count)
        {
            return 0;
        }

        RoomLevelData roomLevelData = mainDatas.m_allItemData[index];
        if (roomLevelData == null)
        {
            return 0;
        }

        return roomLevelData.m_tokenNum;
    }

    public int GetAddDiamondNumByBlind(ulong blind)
    {
        RoomCfgData cfg = GameCfgMgr.GetInstance().GetRoomCfgByBlind(blind);
        // Config levels count from 1 and the list from 0, so level 2 reads record 1; the first
        // rule whose blind parses to the same number supplies addNum, and no match gives 0.
        int tableLevel = ((int)cfg.Level) - 1;
        List<CoinGetRules> rule = mainDatas.m_allItemData[tableLevel].m_allRules;
        for (int i = 0; i < rule.Count; ++i)
        {
            CoinGetRules cgr = rule[i];

            if (Convert.ToUInt64(cgr.blind) == blind)
            {
                return cgr.addNum;
            }
        }

        return 0;
    }

    public int GetTableCurRoomLevel()
    {
        ulong currentBlind = Convert.ToUInt64(new RoomInfo().Blind);
        RoomCfgData cfg = GameCfgMgr.GetInstance().GetRoomCfgByBlind(currentBlind);
        int tableLevel = ((int)cfg.Level) - 1;
        // Level 3 gives 2, while level 4 (index 3) or level 0 (index -1) both fall back to 0.
        if (tableLevel < 0 || tableLevel >= 3)
        {
            return 0;
        }

        return tableLevel;
    }

    public void SetAlreadyGetDiamondNum(int num)
    {
        // Adds to the daily count of the m_itemType record rather than replacing it.
        GetCurRoomLevelData().m_dailyTokenNum += num;
    }
}
