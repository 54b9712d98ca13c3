/*
 * Renders one row of the reusable gift scroller. UserGiftRowItems carries one GiftBaseInfo per
 * slot, and UpdateContent maps entry j to slot j, hiding slots that have no entry. A null first
 * entry shows GiftStoreBtn in place of slot 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserGiftRowItems {
    public List<ObdaVel.BagSystem.GiftBaseInfo> userGiftRowItemDatas = new List<ObdaVel.BagSystem.GiftBaseInfo>();
}

public class UserGiftCell : ReuseScroller.BaseCell<UserGiftRowItems> {
    public List<GameObject> userGiftRowGroup = new List<GameObject>();
    public GameObject GiftStoreBtn;

    // 更新内容
    public override void UpdateContent(UserGiftRowItems rowItemDatas) {
        // All slots are enabled again first, because a cell can later be updated with a longer
        // row, and slots after 0 are not enabled anywhere else.
        for (int i = 0; i < userGiftRowGroup.Count; i++) {
            GameObject rgItem = userGiftRowGroup[i];
            rgItem.SetActive(true);
        }
        for (int j = 0; j < userGiftRowGroup.Count; j++) {
            GameObject rgItem = userGiftRowGroup[j];
            // Example: four slots with entries [null, g] hide slot 0 and show the store button,
            // show g in slot 1, and hide slots 2 and 3.
            if (j >= rowItemDatas.userGiftRowItemDatas.Count) {
                rgItem.SetActive(false);
            } else {
                ObdaVel.BagSystem.GiftBaseInfo giftData = rowItemDatas.userGiftRowItemDatas[j];
                bool isHiden = giftData == null;
                // GiftStoreBtn changes only when the row has at least one entry, so an empty row
                // leaves it as it was.
                if (j == 0) {
                    GiftStoreBtn.SetActive(isHiden);
                    rgItem.SetActive(!isHiden);
                }
                GiftItem item = rgItem.GetComponent<GiftItem>();
                if (item != null) {
                    // Null entries after slot 0 are still passed to the item's Refresh.
                    item.Refresh(giftData);
                }
            }
        }
    }
}
