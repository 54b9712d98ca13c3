/*
 * Holds the current bankruptcy discount data and answers lookups on it. The whole data object is
 * replaced by SetBankruptDiscountData or Clear, while the countdown property, GetCurOutTime and
 * SetCurOutTime read or write its m_outTime field. UpdateInfoAfterBuySuccess marks one button slot
 * as purchased in the merchant entries, and GetBankruptDiscountDataByMerchantType returns the
 * first entry whose merchant type matches.
 */
namespace ObdaVel.Main
{
    using System;

    public class BankrupDiscountModel : IBankrupDiscountModel
    {
        private BankrupDiscountData m_data = new BankrupDiscountData();

        private int m_bankruptDiscountCountDown = -1;

        public int bankruptDiscountCountDown
        {
            get
            {
                // Each read refreshes the backing field from m_data.m_outTime and returns that
                // value.
                m_bankruptDiscountCountDown = m_data.m_outTime;
                return m_bankruptDiscountCountDown;
            }
            set
            {
                m_bankruptDiscountCountDown = value;
            }
        }

        public BankrupDiscountModel()
        {
        }

        public void UpdateInfoAfterBuySuccess(int index)
        {
            if (m_data == null)
            {
                return;
            }

            // The same button index is marked purchased in every merchant entry, not only in the
            // entry for the merchant used to pay.
            for (int i = 0; i < m_data.m_merchantInfo.Count; i++)
            {
                BankrupDiscountMerchantInfo info = m_data.m_merchantInfo[i];
                if (info == null)
                {
                    continue;
                }

                // One entry with too few buttons ends the whole method, so later entries stay
                // unchanged; for example, index 2 against an entry holding 2 buttons returns at
                // that entry.
                if (index >= info.m_merchantBtnsInfo.Count)
                {
                    return;
                }

                info.m_merchantBtnsInfo[index].m_bPurchased = true;
            }
        }

        public void Clear()
        {
            // A new object is swapped in, so references handed out earlier by
            // GetBankruptDiscountData still point at the old data.
            m_data = new BankrupDiscountData();
        }
        
        public int GetCurOutTime()
        {
            return m_data.m_outTime;
        }

        public void SetCurOutTime(int time)
        {
            m_data.m_outTime = time;
        }

        public void SetBankruptDiscountData(BankrupDiscountData data)
        {
            // The reference is kept as given; the two loops return early on null, but
            // GetCurOutTime and SetCurOutTime read m_data directly.
            m_data = data;
        }

        public BankrupDiscountData GetBankruptDiscountData()
        {
            return m_data;
        }

        public BankrupDiscountMerchantInfo GetBankruptDiscountDataByMerchantType(ObdaVel.Payment.StoreMerchantType merchantType)
        {
            if (m_data == null)
            {
                return null;
            }

            for (int i = 0; i < m_data.m_merchantInfo.Count; i++)
            {
                BankrupDiscountMerchantInfo info = m_data.m_merchantInfo[i];
                if (info == null)
                {
                    continue;
                }

                // Only the first match is returned; later entries with the same merchant type are
                // never reached.
                if (info.m_merchantType == merchantType)
                {
                    return info;   
                }
            }
            
            return null;
        }
    }
}
