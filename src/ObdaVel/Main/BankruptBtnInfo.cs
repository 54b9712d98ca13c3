/*
 * Drives one discount purchase button. UpdateMerchantPayBtnInfo stores the button's info and fills
 * the discount and before/after chip texts, then ShowPurchasedDetail swaps between the purchased
 * marker and the price and enables or disables clicks, and UpdateGoldIcon picks the chip sprite.
 * OnClickPayBtn sends the stored info's payChipData on the global dispatcher as the store's pay
 * event. UpdateMerchantPayBtnInfo has to run before the price is shown or the button is clicked,
 * since both read m_info.
 */
namespace ObdaVel.Main
{
    using System.Collections.Generic;
    using Gaple;
    using Payment;
    using Public;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using UnityEngine.UI;

    public class BankruptBtnInfo : EventView
    {
        public Text textDiscount;

        public Text textChipsBeforeDiscount;

        public Text textChipsAfterDiscount;

        public GameObject goPurchased;

        public GameObject goPrice;
        
        /// <summary>
        /// Set by UpdateMerchantPayBtnInfo and read later by the price text and the click handler.
        /// </summary>
        private BankrupDiscountMerchantBtnsInfo m_info = null;

        private PayChipData m_data;

        public List<Sprite> m_arrChipSprites;

        public Image m_imgGoldIcon;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        protected override void Start()
        {
            base.Start();
        }

        public void UpdateMerchantPayBtnInfo(BankrupDiscountMerchantBtnsInfo info)
        {
            m_info = info;
            if (null != textDiscount)
            {
                // For example, an m_discount of 30 shows "30%".
                textDiscount.text = string.Format("{0}%", info.m_discount);
            }

            if (null != textChipsBeforeDiscount)
            {
                textChipsBeforeDiscount.text = FormatUtility.GetFormatTotalChipsNum(info.m_chipsBeforeDiscount);
            }

            if (null != textChipsAfterDiscount)
            {
                textChipsAfterDiscount.text = FormatUtility.GetFormatTotalChipsNum(info.m_chipsAfterDiscount);
            }

            // The purchased state is applied after the texts, and it also decides whether the
            // button takes clicks.
            ShowPurchasedDetail(info.m_bPurchased);
            UpdateGoldIcon(info.image_id);
        }

        public void ShowPurchasedDetail(bool bPurchased)
        {
            if (null == goPurchased || null == goPrice)
            {
                TFDebugLog.Error("BankruptBtnInfo:ShowPurchasedDetail,goPurchased || goPrice is null!");
                return;
            }

            goPurchased.SetActive(bPurchased);
            goPrice.SetActive(!bPurchased);
            // Disabling the Button component stops clicks on a purchased item while it stays
            // visible.
            EnableBtnClickEvent(!bPurchased);
            if (!bPurchased)
            {
                Text goPriceText = goPrice.GetComponentInChildren<Text>();

                if (null == goPriceText)
                {
                    return;
                }

                // The unit is put in front of the price, so a unit "Rp" with price 10000 shows
                // "Rp10000".
                goPriceText.text = string.Format(m_info.m_unit + "{0}",m_info.m_price);
            }
        }

        public void EnableBtnClickEvent(bool bEnable)
        {
            // Only the Button on this same GameObject is toggled; without one, the click state is
            // left unchanged.
            Button btn = this.GetComponent<Button>();

            if (null == btn)
            {
                return;
            }

            btn.enabled = bEnable;
        }

        public void UpdateGoldIcon(int imgId)
        {
            if (m_imgGoldIcon == null)
            {
                TFDebugLog.Error("BankruptBtnInfo:_updateGoldIcon,m_imgGoldIcon is null!");
                return;
            }

            // Image ids start at 1000, so id 1000 picks sprite 0 and id 1002 picks sprite 2; ids
            // past the list end clamp to the last sprite, and ids below 1000 give a negative index
            // and leave the sprite unchanged.
            int index = imgId - 1000;
            if (index >= m_arrChipSprites.Count)
            {
                index = m_arrChipSprites.Count - 1;
            }

            if (index >= 0 && index < m_arrChipSprites.Count)
            {
                m_imgGoldIcon.sprite = m_arrChipSprites[index];
                // Resizes the image to the chosen sprite, since chip sprites may differ in size.
                m_imgGoldIcon.SetNativeSize();
            }
        }

        public void OnClickPayBtn(GameObject go)
        {
            //这里加入破产折扣数据
            m_data = m_info.payChipData;
            if (m_data == null)
            {
                TFDebugLog.Error("BankruptBtnInfo:OnClickPayBtnOne,payChipData is null!");
                return;
            }
            
            // Handlers of CMD_Sms_Pay_Btn_Event read this array by position, so the order of its
            // three items has to stay.
            object[] param = new object[]{string.Empty, m_data, "1"};
            m_globalDispatcher.Dispatch(StoreEvent.CMD_Sms_Pay_Btn_Event, param);
        }
    }
}
