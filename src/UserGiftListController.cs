/*
 * Turns a flat list of the user's gifts into rows of columnNum cells for a reusable scroller. A
 * null entry is placed before the gifts, so it always takes the first cell. Rows are rebuilt on
 * Start and on every refresh after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdaVel.BagSystem;

public class UserGiftListController : ReuseScroller.BaseController<UserGiftRowItems>
{
    private bool isStart = false;
    public int columnNum = 3;
    private List<GiftBaseInfo> m_GiftDatas = new List<GiftBaseInfo>();

    public UserGiftListController() { }

    public void RefreshUserGiftDatas(List<GiftBaseInfo> giftDatas)
    {
        m_GiftDatas.Clear();
        // The null entry takes the first cell, so the real gifts start from index 1. giftDatas
        // itself must not be null.
        m_GiftDatas.Add(null);
        for (int i = 0; i < giftDatas.Count; i++)
        {
            GiftBaseInfo data = giftDatas[i];
            m_GiftDatas.Add(data);
        }
        // Before Start, the data is only stored; Start then builds the rows from it.
        if (isStart)
        {
            ReloadData();
        }
    }

    protected override void Start()
    {
        base.Start();
        ReloadData();
        isStart = true;
    }
    private void ReloadData()
    {
        int totalNum = m_GiftDatas.Count;
        // This is a ceiling division. Five gifts plus the null entry make 6, which gives 2 full
        // rows of 3. Seven gifts make 8, which gives 3 rows, the last holding 2.
        int rowCount = totalNum % columnNum == 0 ? totalNum / columnNum : totalNum / columnNum + 1;
        int index = 0;
        List<UserGiftRowItems> arrCellData = new List<UserGiftRowItems>();
        for (int i = 1; i <= rowCount; i++)
        {
            List<GiftBaseInfo> rowItem = new List<GiftBaseInfo>();
            for (int j = 1; j <= columnNum; j++)
            {
                // Stops the last row early once all entries are placed, so that row can be shorter
                // than columnNum.
                if (index == totalNum)
                {
                    break;
                }
                GiftBaseInfo gift = m_GiftDatas[index];
                rowItem.Add(gift);
                ++index;
            }
            UserGiftRowItems user = new UserGiftRowItems();
            user.userGiftRowItemDatas = rowItem;
            arrCellData.Add(user);
        }

        CellData = arrCellData;
    }
}
