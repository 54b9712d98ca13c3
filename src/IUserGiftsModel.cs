/*
 * Declares the user's gift holdings as bodiless members, so lookups of a missing gift id and
 * counts beyond what is held behave however the implementing class decides.
 */
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.BagSystem;

/// <summary>
/// The gifts the user holds (implemented by UserGiftsModel).
/// </summary>
public interface IUserGiftsModel
{
    void Clear();
    void SetUserGiftsEntry(EntryUserGiftsStatus status);
    EntryUserGiftsStatus GetUserGiftsEntry();
    void SetAllGiftsDatas(List<GiftBaseInfo> datas);
    List<GiftBaseInfo> GetAllGiftsDatas();
    GiftBaseInfo GetGiftDataByGiftId(int giftId);
    void AddGiftData(GiftBaseInfo giftInfo);
    void DeleteGiftCount(int giftId, int number);
    void ResetAllShowed();
    void SortAllData();
    GiftBaseInfo GetUsingGiftData();
    bool isHoldPermanentGift(int giftId);
}
