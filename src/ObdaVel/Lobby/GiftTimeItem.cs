/*
 * Shows one duration-and-price option of a gift, writing the same text into a normal pair and a
 * highlighted pair of labels. RefreshView keeps the GiftTimeItemData, so GetTimeItemData can
 * return it to whoever reads the chosen option.
 */
namespace ObdaVel.Lobby
{
    using System.Runtime.CompilerServices;
    using strange.extensions.mediation.impl;
    using ObdaVel;
    using ObdaVel.BagSystem;
    using ObdaVel.GameCfg;
    using ObdaVel.Pattern;
    using ObdaVel.Public;
    using ObdaVel.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    public class GiftTimeItem : EventView
    {
        public Text m_normalTime;
        public Text m_normalChipNum;
        public Text m_hightTime;
        public Text m_hightChipNum;
        private GiftTimeItemData m_timeItemData;

        public GiftTimeItemData GetTimeItemData()
        {
            return this.m_timeItemData;
        }

        public void RefreshView(GiftTimeItemData data)
        {
            string str;
            this.m_timeItemData = data;
            // Each pair of labels is written only when both labels in it are assigned.
            if ((this.m_normalTime != null) && (this.m_hightTime != null))
            {
                str = string.Empty;
                // An m_time of -1 or 0 shows the permanent text. Otherwise the count is followed
                // by the localized per-day text. Example: 7 gives "7 " plus that text, and when
                // LanVInt is 1 and the count is above 1, an "s" is appended.
                if ((data.m_time != -1) && (data.m_time != 0))
                {
                    str = StringBuilderHelper.GetPathString(new string[] { data.m_time.ToString(), " ", Language.Instance.getStringWithKey("GiftStore.gift_time_of_day") });
                    if ((Singleton<MainConfig>.Instance.LanVInt == 1) && (data.m_time > 1))
                    {
                        str = StringBuilderHelper.GetPathString(new string[] { str, "s" });
                    }
                }
                else
                {
                    str = Language.Instance.getStringWithKey("GiftStore.gift_permanent");
                }
                this.m_normalTime.text = str;
                this.m_hightTime.text = str;
            }
            if ((this.m_normalChipNum != null) && (this.m_hightChipNum != null))
            {
                // Both price labels use the same FormatUtility formatting of m_price.
                this.m_normalChipNum.text = FormatUtility.GetFormatOmitChipsNum(data.m_price, true, 2);
                this.m_hightChipNum.text = FormatUtility.GetFormatOmitChipsNum(data.m_price, true, 2);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
