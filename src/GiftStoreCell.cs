/*
 * Binds one row of gift store data to a reusable scroller cell. Each row has a fixed set of item
 * slots. Slots are filled in order from the row's list, and slots past the end of the data are
 * hidden.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Gaple;
using ObdaVel.BagSystem;

[Serializable]
public class GiftStoreRowItems 
{
    public List<GiftBaseInfo> giftStoreRowItemDatas = new List<GiftBaseInfo>();
}

/// <summary>
/// 行封装Cell
/// </summary>
public class GiftStoreCell : ReuseScroller.BaseCell<GiftStoreRowItems>
{
    public List<GameObject> giftStoreRowGroup = new List<GameObject>();

    public GiftStoreCell() { }

    public override void UpdateContent(GiftStoreRowItems rowItemDatas)
    {
        // Every slot is first made active so that slots hidden during an earlier reuse of this
        // cell come back before the row is rebound.
        for (int i = 0; i < giftStoreRowGroup.Count; i++)
        {
            GameObject rowItem = giftStoreRowGroup[i];
            rowItem.SetActive(true);
        }
        for (int i = 0; i < giftStoreRowGroup.Count; i++)
        {
            GameObject rowItem = giftStoreRowGroup[i];
            // With four slots and three gifts, slots 0 to 2 are refreshed and slot 3 is hidden.
            if (i >= rowItemDatas.giftStoreRowItemDatas.Count)
            {
                rowItem.SetActive(false);
                continue;
            }
            ObdaVel.Lobby.GiftStoreItemView itemView = rowItem.GetComponent<ObdaVel.Lobby.GiftStoreItemView>();
            // A slot without a GiftStoreItemView stays active but is not refreshed.
            if (itemView != null)
            {
                GiftBaseInfo itemData = rowItemDatas.giftStoreRowItemDatas[i];
                itemView.Refresh(itemData);
            }
        }
    }
}
