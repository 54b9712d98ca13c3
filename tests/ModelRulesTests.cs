using System.Collections.Generic;
using System.Linq;
using LitJson;
using ObdaVel.BagSystem;
using ObdaVel.Json;
using ObdaVel.Lobby;
using Xunit;

namespace ObdaVel.Tests
{
    /// <summary>
    /// Rules of the gift store and bag models, fed the way their message proxies feed them (server JSON decoded by
    /// GiftBaseInfo / GiftDiscountData, then handed to GiftStoreModel / UserGiftsModel).
    /// </summary>
    public class ModelRulesTests
    {
        // GiftStoreNetMsgProxy._onParseGiftStoreList and BagSystemNetMsgProxy: each "list" entry decoded into a GiftBaseInfo.
        static List<GiftBaseInfo> Gifts(string json)
        {
            List<GiftBaseInfo> items = new List<GiftBaseInfo>();
            foreach (JsonData entry in JsonHelper.GetListFromObj(JsonMapper.ToObject(json), "list", null))
            {
                GiftBaseInfo gift = new GiftBaseInfo();
                if (gift.Decode(entry))
                {
                    items.Add(gift);
                }
            }
            return items;
        }

        const string StoreList = "{\"list\":[{\"a\":1,\"b\":\"hot\",\"e\":1000,\"l\":11}," +
            "{\"a\":2,\"b\":\"car\",\"e\":5000,\"l\":12,\"x\":[{\"a\":7,\"b\":4000},{\"a\":30,\"b\":9000}]}," +
            "{\"a\":3,\"b\":\"hot\",\"e\":200,\"l\":13}]}";

        // GiftStoreView shows one tab with GetGiftStoreDatasByType(tab); a logout (LogoutHelper) clears the store.
        [Fact]
        public void StoreListsGiftsByTabUntilLogoutClearsListAndEntry()
        {
            GiftStoreModel store = new GiftStoreModel();
            Assert.Null(store.GetGiftStoreDatasByType("hot"));

            store.SetGiftStoreListDatas(Gifts(StoreList));
            store.SetGiftStoreEntry(EntryGiftStoreStatus.Entry_OtherPlayer_Table);
            Assert.Equal(new[] { 1, 3 }, store.GetGiftStoreDatasByType("hot").Select(g => g.m_gift_id).ToArray());
            GiftBaseInfo car = store.GetGiftStoreDatasByType("car").Single();
            Assert.Same(car, store.GetGiftData(12));
            // a gift sold by duration is priced by its first duration
            Assert.Equal(4000UL, car.m_gift_price);
            Assert.Empty(store.GetGiftStoreDatasByType("ring"));

            store.Clear();
            Assert.Equal(EntryGiftStoreStatus.Entry_StoreSystem, store.GetGiftStoreEntry());
            Assert.Null(store.GetGiftStoreDatasByType("hot"));
        }

        // GiftStoreNetMsgProxy._onParseGiftDiscountMsg: discounts land on the listed gifts they name, and only once
        // the list is loaded.
        [Fact]
        public void StoreDiscountAppliesToListedGiftsOnlyOnceTheListIsLoaded()
        {
            GiftDiscountData discount = new GiftDiscountData();
            Assert.True(discount.Decode("{\"list\":[{\"gift_id\":2,\"Buydiscount\":80},{\"gift_id\":9,\"Buydiscount\":50}]}"));
            GiftStoreModel store = new GiftStoreModel();
            store.SetGiftStoreDiscount(discount);
            Assert.Null(store.GetGiftStoreDiscount());

            store.SetGiftStoreListDatas(Gifts(StoreList));
            store.SetGiftStoreDiscount(discount);
            Assert.Same(discount, store.GetGiftStoreDiscount());
            Assert.Equal(80f, store.GetGiftDataByGiftId(2).m_buy_discount);
            Assert.Equal(0f, store.GetGiftDataByGiftId(1).m_buy_discount);
            Assert.Equal(0f, store.GetGiftDataByGiftId(3).m_buy_discount);
            Assert.Null(store.GetGiftDataByGiftId(9));
        }

        const string Bag = "{\"list\":[{\"a\":1,\"b\":\"hot\",\"p\":600,\"v\":1,\"m\":1},{\"a\":2,\"b\":\"car\",\"p\":-1,\"v\":3}]}";

        // BagSystemNetMsgProxy._OnCompleteRequestSaleGiftData: selling part of a stack lowers its count, selling the
        // whole stack removes the gift.
        [Fact]
        public void SellingGiftsLowersTheStackAndRemovesItWhenAllAreSold()
        {
            UserGiftsModel bag = new UserGiftsModel();
            bag.SetAllGiftsDatas(Gifts(Bag));
            Assert.True(bag.isHoldPermanentGift(2));
            Assert.False(bag.isHoldPermanentGift(1));

            bag.DeleteGiftCount(2, 1);
            Assert.Equal(2, bag.GetGiftDataByGiftId(2).m_gift_count_num);
            bag.DeleteGiftCount(2, 2);
            Assert.Null(bag.GetGiftDataByGiftId(2));
            Assert.False(bag.isHoldPermanentGift(2));
            Assert.Equal(new[] { 1 }, bag.GetAllGiftsDatas().Select(g => g.m_gift_id).ToArray());
        }

        // GiftStoreNetMsgProxy._onParseBuyGiftInfo for a gift bought for oneself: the bought gift is worn, its time
        // is days * 24 * 60 (or -1 for ever), and it merges into the same gift already in the bag.
        static GiftBaseInfo Buy(UserGiftsModel bag, int giftId, int days)
        {
            GiftBaseInfo bought = new GiftBaseInfo();
            Assert.True(bought.Decode("{\"a\":" + giftId + ",\"b\":\"hot\"}"));
            bag.ResetAllShowed();
            bought.m_is_using = true;
            bought.m_last_time = days == -1 ? days : days * 24 * 60;
            bag.AddGiftData(bought);
            return bought;
        }

        [Fact]
        public void BuyingAGiftAddsTimeOrMakesItPermanentAndWearsIt()
        {
            UserGiftsModel bag = new UserGiftsModel();
            bag.SetAllGiftsDatas(Gifts(Bag));

            Buy(bag, 1, 1);
            GiftBaseInfo owned = bag.GetGiftDataByGiftId(1);
            Assert.Equal(600 + 1440, owned.m_last_time);
            Assert.Equal(1, owned.m_gift_count_num);

            Buy(bag, 1, -1);
            Assert.Equal(-1, owned.m_last_time);
            Assert.Equal(2, owned.m_gift_count_num);
            Assert.True(bag.isHoldPermanentGift(1));

            GiftBaseInfo fresh = Buy(bag, 5, 7);
            Assert.Equal(3, bag.GetAllGiftsDatas().Count);
            Assert.Same(fresh, bag.GetUsingGiftData());
            Assert.False(owned.m_is_using);
            // MyGoodsMediator sorts the bag: the worn gift comes first
            bag.SortAllData();
            Assert.Equal(new[] { 5, 1, 2 }, bag.GetAllGiftsDatas().Select(g => g.m_gift_id).ToArray());
        }
    }
}
