/*
 * Groups a flat list of gifts into rows of columnNum items and gives those rows to the base
 * scroller controller as CellData. Data that arrives before Start is only stored, and Start builds
 * the rows from it. Data that arrives after Start rebuilds the rows at once, because isStart is
 * set only after Start's first reload.
 */
using UnityEngine;
using UnityEngine.UI;
using ReuseScroller;
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.BagSystem;

public class GiftStoreListController : BaseController<GiftStoreRowItems>
{
    private List<GiftBaseInfo> m_GiftData = new List<GiftBaseInfo>();
    private bool isStart;
    public int columnNum = 3;
    public void RefreshGiftStoreDatas(List<GiftBaseInfo> giftData)
    {
        m_GiftData = giftData;
        if(isStart)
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

    void ReloadData()
    {
        int dataCount = m_GiftData.Count;
        // This is ceiling division. For example, 7 gifts with columnNum 3 give 2 full rows plus 1
        // more, so 3 rows.
        int rowCount = dataCount % columnNum == 0 ? dataCount / columnNum : dataCount / columnNum + 1;
        int dataIndex = 0;
        List<GiftStoreRowItems> moreItems = new List<GiftStoreRowItems>();
        for (int i = 1; i <= rowCount; i++)
        {
            List<GiftBaseInfo> rowData = new List<GiftBaseInfo>();
            for(int j = 1; j <= columnNum; j ++)
            {
                // This stops filling the last, partial row. With 7 gifts the third row holds only
                // one gift.
                if (dataIndex == dataCount)
                    break;
                
                GiftBaseInfo data = m_GiftData[dataIndex];
                rowData.Add(data);
                dataIndex ++;
            }

            GiftStoreRowItems item = new GiftStoreRowItems();
            item.giftStoreRowItemDatas = rowData;
            moreItems.Add(item);
        }

        // The whole CellData list is replaced on every reload, so rows are never patched in place.
        CellData = moreItems;
    }

}
