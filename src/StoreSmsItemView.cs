/*
 * Renders one goods row. It shows the chip icon, the total chip amount, the struck-through
 * original amount with a bonus percent when a discount or VIP discount applies, the price ratio
 * text and the price. Refresh is the entry point: it skips the work when given data equal to what
 * it already shows, then updates each area and lays out the discount fields again. The buy button
 * sends this row's data on the global dispatcher with an empty first slot, using the same event
 * StoreSmsPayView sends with its input text.
 */
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using ObdaVel.Payment;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

public class StoreSmsItemView : EventView, IStoreSmsItemView
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    public GameObject                   m_goldIcon;         //chip图片
    public GameObject                   m_reducedRate;      //chip数目
    public GameObject                   m_originalPrice;    //原来数目
    public GameObject                   m_line;             //删除中间线
    public GameObject                   m_percent;          //百分比
    public GameObject                   m_priceProportion;  //价格占比
    public GameObject                   m_sellingPrice;     //价格售卖
    public List<UnityEngine.Sprite>     m_arrChipSprites;   //图片集
    /// <summary>
    /// The data last shown. Refresh compares against it, and BuyBtnCallback sends it.
    /// </summary>
    private PayChipData                 m_data;             //数据

    public void Refresh(PayChipData data)
    {
        // Equals decides whether a reused row is redrawn, so data that compares equal leaves the
        // row exactly as it was.
        if (null != m_data && m_data.Equals(data))
        {
            //条目刷新数据并没有发生，基本情况为：
            //材质球引起的条目变化的时候，调用此条目更新函数时，由于数据函数就是原来的数据，所以提高一个效率判断
            return; 
        }
        m_data = data;
        _UpdateGoldIcon(data);
        _UpdateReduceRate(data);
        _UpdateDiscountItem(data);
        _UpdateSelling(data);

        //根据有无折扣设置折扣字段的位置
        bool isShow = data.m_discount > 0 || data.m_vipDiscount > 0;
        _ResetDiscountItemPos(isShow);
    }

    /// <summary>
    /// The sprite index is the image id minus 1000, so id 1002 selects sprite 2. Ids past the end
    /// clamp to the last sprite, and ids below 1000 leave the icon unchanged.
    /// </summary>
    public void _UpdateGoldIcon(PayChipData data)
    {
        if (null == m_goldIcon)
        {
            return;
        }
        int index = data.m_img_id - 1000;
        if (index >= m_arrChipSprites.Count)
        {
            index = m_arrChipSprites.Count - 1;
        }
        if (index >= 0 && index < m_arrChipSprites.Count)
        {
            UnityEngine.UI.Image image = m_goldIcon.GetComponent<UnityEngine.UI.Image>();
            if (null != image)
            {
                image.sprite = m_arrChipSprites[index];
                image.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// 更新增长Chip数量
    /// </summary>
    /// <param name="data"></param>
    public void _UpdateReduceRate(PayChipData data)
    {
        UnityEngine.UI.Text text = m_reducedRate.GetComponent<UnityEngine.UI.Text>();
        if (null != text)
        {
            // The main amount shows getTotalGoodsNum, while the struck-through label shows
            // m_goods_num.
            text.text = FormatUtility.GetFormatTotalChipsNum((System.Convert.ToUInt64(data.getTotalGoodsNum())));
        }
    }

    /// <summary>
    /// 更新折扣区域
    /// </summary>
    /// <param name="data"></param>
    public void _UpdateDiscountItem(PayChipData data)
    {
        // Hides the original amount, strike line and percent together when neither discount is
        // set.
        bool isShow = data.m_discount > 0 || data.m_vipDiscount > 0;
        m_originalPrice.SetActive(isShow);
        m_line.SetActive(isShow);
        m_percent.SetActive(isShow);
        if (isShow)
        {
            //设置折扣数量
            UnityEngine.UI.Text text = m_originalPrice.GetComponent<UnityEngine.UI.Text>();
            if (null != text)
            {
                // This label gets m_goods_num; the struck-through line is drawn over it.
                text.text = FormatUtility.GetFormatTotalChipsNum((System.Convert.ToUInt64(data.m_goods_num)));
            }

            //设置折扣百分比
            UnityEngine.UI.Text percent = m_percent.GetComponent<UnityEngine.UI.Text>();
            if (null != percent)
            {
                // For example, a total discount percent of 20 shows "+20%".
                percent.text = "+" + data.getTotalDiscoutPercent() + "%";
            }
        }
    }
    /// <summary>
    /// 更新售卖区域
    /// </summary>
    /// <param name="data"></param>
    public void _UpdateSelling(PayChipData data)
    {
        if (null != m_priceProportion)
        {
            UnityEngine.UI.Text text = m_priceProportion.GetComponent<UnityEngine.UI.Text>();
            if (null != text)
            {
                text.text = data.m_priceRatioDesc;
            }
        }

        if (null != m_sellingPrice)
        {
            UnityEngine.UI.Text text = m_sellingPrice.GetComponent<UnityEngine.UI.Text>();

            // A missing unit is only logged, and the price is still written without a prefix.
            if (string.IsNullOrEmpty(data.m_unit))
            {
                Gaple.TFDebugLog.Error("StoreSmsItemView:_UpdateSelling,", data.m_pay_type, "unit is null!");
            }
            if (null != text)
            {
                // The unit is joined into the format string itself, in front of the formatted real
                // price.
                text.text = string.Format(data.m_unit + "{0}", FormatUtility.GetFormatOmitChipsNum((System.Convert.ToUInt64(data.getRealPrice())),true, 2));
            }
        }
    }
    /// <summary>
    /// 点击支付按钮
    /// </summary>
    public void BuyBtnCallback()
    {
        // The first slot is empty here; the dialog path fills it with the typed input.
        object[] value = new object[2] { string.Empty, m_data };
        m_globalDispatcher.Dispatch(StoreEvent.CMD_Sms_Pay_Btn_Event, value);
    }

    /// <summary>
    /// 根据有无折扣设置折扣字段的位置
    /// </summary>
    /// <param name="bIsHasDiscount"></param>
    public void _ResetDiscountItemPos(bool bIsHasDiscount)
    {
        if (null != m_reducedRate)
        {
            RectTransform rt = m_reducedRate.GetComponent<RectTransform>();
            if (null != rt)
            {
                Vector2 pos = rt.anchoredPosition;
                // Moves the amount label down 16 units when the discount line is shown and back to
                // 0 when it is not.
                pos.y = bIsHasDiscount? -16 : 0;
                rt.anchoredPosition = pos;
            }
        }
        if (bIsHasDiscount)
        {
            // The gap between the end of the original-amount text and the percent label.
            float margin = 5;
            float originWidth = m_originalPrice.GetComponent<RectTransform>().rect.width;
            Text originText = m_originalPrice.GetComponent<Text>();
            // Treats localPosition.x as the rect's centre. With x 0, rect width 100 and text width
            // 60, offx is 0 - 50 + 60 + 5 = 15.
            float offx = m_originalPrice.transform.localPosition.x - originWidth / 2 + originText.preferredWidth + margin;
            Vector3 pos = m_percent.transform.localPosition;
            float percentWidth = m_percent.GetComponent<RectTransform>().rect.width;
            // Centres the percent label just past offx: with a width of 40 and offx 15, x becomes
            // 35.
            pos.x = offx + percentWidth / 2;
            m_percent.transform.localPosition = pos;
        }
    }
}
