/*
 * Declares the gift store model: the seat or friend a gift goes to, the entry point, goods with
 * tab names and discount, and lookups by type string or gift id; behaviour on unknown keys rests
 * on the implementation.
 */
using System.Collections.Generic;
using ObdaVel.BagSystem;
using ObdaVel.FriendsSystem;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// The gift store's goods, tabs, discount and entry point (implemented by GiftStoreModel).
    /// </summary>
    public interface IGiftStoreModel
    {
        void Clear();
        void SetSeatId(int seatId);
        int GetSeatId();
        void SetSendFriendsInfo(FriendsBaseInfo friendInfo);
        FriendsBaseInfo GetSendFriendInfo();
        void SetGiftStoreEntry(EntryGiftStoreStatus status);
        EntryGiftStoreStatus GetGiftStoreEntry();
        void SetGiftStoreListDatas(List<GiftBaseInfo> datas);
        List<GiftBaseInfo> GetGiftStoreListDatas();
        void SetListGiftTabNames(List<string> tabNames);
        List<string> GetListGiftTabNames();
        void SetGiftStoreDiscount(GiftDiscountData data);
        List<GiftBaseInfo> GetGiftStoreDatasByType(string type);
        GiftBaseInfo GetGiftDataByGiftId(int giftId);
    }
}
