using System;
using System.Collections.Generic;

using strange.extensions.mediation.api;
using UnityEngine.Events;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Networking;

using AsyncOperation = UnityEngine.AsyncOperation;

namespace ObdaVel.Payment
{
    /// <summary>
    /// Client cache of store data filled from server responses; the Clear methods reset each part
    /// on its own.
    /// </summary>
    public interface IPaymentModel {
        void SetMerchantDatas(List<MerchantData> arrDatas);
        List<MerchantData> GetMerchantDatas();
        /// <summary>
        /// STORE_MERCHANT_TYPE_NONE is the sentinel value for a merchant that is not known.
        /// </summary>
        MerchantData GetMerchantDataByType(StoreMerchantType type);
        // clear merchant datas
        void ClearMerchantDatas();

        // set goods datas
        void SetGoodsDatas(List<PayChipData> arrDatas);
        // get All goods datas
        List<PayChipData> GetAllGoodsDatas();
        // get goods datas by merchant, merchant is Store Merchant Type
        List<PayChipData> GetGoodsDatasByMerchant(StoreMerchantType mType, StorePayType pType);
		// is has goods datas
        bool IsHasGoodsDatas();
        // clear goods datas
        void ClearGoodsDatas();

        // set history datas
        void SetHistoryDatas(List<PayHistoryData> arrDatas);
        // get history datas
        List<PayHistoryData> GetHistoryDatas();
        // clear history datas
        void ClearHistoryDatas();

        // set channel discounts
        void SetChannelDiscounts(Dictionary<StoreMerchantType, int> arrChannelDiscounts);
        // get channel discounts
        Dictionary<StoreMerchantType, int> GetChannelDiscounts();

        // set max discount
        void SetMaxDiscount(int nMaxDiscount);
        // get max discount
        int GetMaxDiscount();

        // is unlock limit show operation within can recharge time
        bool IsUnlockLimit();
        // set unlock limit show operation within can recharge time
        void SetUnlockLimit(bool bValue);
    }
}
