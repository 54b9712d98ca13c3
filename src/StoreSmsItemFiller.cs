/*
 * Feeds the store's goods list with each row's type, the row count and a filled row object. The
 * goods come from the merchant and pay type currently stored in IStoreListScrollData. While the
 * first-pay offer is active, row 0 is a first-pay banner (type 2) and the goods rows shift down by
 * one, so each method subtracts one from the index before reading the goods. Discounted goods are
 * type 1 and use the hot-item prefab; the rest are type 0. A row is built from the prefab for its
 * type only when the list passes no object to reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaVel.Payment;
using ObdaVel.Public;
using UnityEngine;

/// <summary>
/// 商店列表填充Item
/// </summary>
public class StoreSmsItemFiller : ContentFillerOne
{
    [SerializeField]
    private GameObject m_smsItem;           //购买Item
    [SerializeField]
    private GameObject m_smsHotItem;        //推荐买Item
    [SerializeField]
    private GameObject m_FirstPayItem;      //首充Item
    [Inject]
    public IPaymentModel            m_model { get; set; }
    [Inject]
    public IStoreListScrollData     m_storeListData { get; set; }
    [Inject]
    public IFirstPayModel           m_fristPayModel { get; set; }

    /// <summary>
    /// Returns obj unchanged for an index past the row count; otherwise it fills obj, creating it
    /// first when null.
    /// </summary>
    public override GameObject GetListItem(int index, int itemType, GameObject obj)
    {
        List<PayChipData> datas = m_model.GetGoodsDatasByMerchant(m_storeListData.GetMerchantType(), m_storeListData.GetPayType());
        bool isFristPay = m_fristPayModel.bFirstPay();
        //由于显示的时候首行显示首充长条，所以正常显示的数目就得 - 1
        int trueCout = isFristPay ? (datas.Count + 1) : datas.Count;//这里 +1 是由于因为首冲的存在，原来的显示数目需要多 +1

        if (null == datas || index >= trueCout)
        {
            return obj;
        }
        /*
            根据数据创建ScrollRect中的Cell
            这个方法是核心函数：ScrollRect Item的内容区依照数据利用obj填充
        */
        if (null == obj)
        {
            // The type passed in decides the prefab, so it has to match GetItemType for the same
            // index.
            if (2 == itemType)   //首冲长条
            {
                if (null != m_FirstPayItem)
                {
                    obj = GameObject.Instantiate(m_FirstPayItem);
                }
            }
            else if (1 == itemType)     //推荐商品
            {
                if (null != m_smsHotItem)
                {
                    obj = GameObject.Instantiate(m_smsHotItem);
                }
            }
            else       //普通商品
            {
                if (null != m_smsItem)
                {
                    obj = GameObject.Instantiate(m_smsItem);
                }
            }
        }
        // The component looked up depends on itemType, so a reused obj only refreshes if it was
        // built for the same type.
        if (2 == itemType)   //首充长条
        {
            StoreFirstPayView fristView = obj.GetComponent<StoreFirstPayView>();
            if (fristView != null)
            {
                // The banner is refreshed from the first-pay model's reward goods and button data.
                fristView.FirstPayRefreshData(m_fristPayModel.GetReward().goods, m_fristPayModel.GetBtn());
            }
            return obj;
        }
        else//商品
        {
            // With first pay, row 3 reads goods 2; a row index that maps outside the list is
            // logged and obj is returned unfilled.
            int dataIndex = isFristPay ? (index - 1)/*有首充长条，数据需要 -1 */ : index;
            if (dataIndex >= 0 && dataIndex < datas.Count)
            {
                PayChipData data = datas[dataIndex];
                StoreSmsItemView smsItem = obj.GetComponent<StoreSmsItemView>();
                if (smsItem != null)
                {
                    smsItem.Refresh(data);
                }
                
            }
            else
            {
                Gaple.TFDebugLog.Error("StoreSmsItemFiller|GetListItem|index is error : ", dataIndex);
            }
        }
        
        return obj;
    }
    /// <summary>
    /// Returns 0 before the payment model is injected.
    /// </summary>
    public override int GetItemCount()
    {
        if (null == m_model)
        {
            return 0;
        }
        int count = m_model.GetGoodsDatasByMerchant(m_storeListData.GetMerchantType(), m_storeListData.GetPayType()).Count;
        //存在首冲长条，显示数目加1
        bool isFristPay = m_fristPayModel.bFirstPay();
        if (isFristPay)
        {
            count += 1;
        }
        return count;
    }

    /// <summary>
    /// Indices outside the goods list fall back to type 0.
    /// </summary>
    public override int GetItemType(int index)
    {
        //存在首冲长条，显示数目加1
        bool isFristPay = m_fristPayModel.bFirstPay();
        if (isFristPay)
        {
            if (0 == index)//存在首充的时候，index为0 时，是首充长条的itemtype
            {
                return 2;
            }
            index -= 1;//index减一是为了获取正常的Itemtype
        }

        List<PayChipData> datas = m_model.GetGoodsDatasByMerchant(m_storeListData.GetMerchantType(), m_storeListData.GetPayType());
        if(datas.Count <= index || index < 0)
        {
            return 0;
        }
        // A null entry in the goods list is also treated as an ordinary item.
        PayChipData data = datas[index];
        if (null == data)
        {
            return 0;
        }
        //大于0受折扣，1为推荐，0为普通
        return data.m_discount > 0 ? 1 : 0;
    }
}
