/*
 * Shows one gift in the store grid. Refresh stores the GiftBaseInfo, loads its icon, writes the
 * price and toggles the discount, new and hot badges. The price depends on the injected models:
 * the store model's entry status picks a popup type, and the user-gifts model reports whether the
 * gift is already held permanently. Start applies the price again for data supplied before Start
 * ran, and a click dispatches the stored data on the context dispatcher.
 */
namespace ObdaVel.Lobby
{
    using System.Runtime.CompilerServices;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using ObdaVel;
    using ObdaVel.BagSystem;
    using ObdaVel.Main;
    using ObdaVel.Public;
    using UnityEngine;
    using UnityEngine.UI;

    public class GiftStoreItemView : EventView
    {
        /// <summary>
        /// Set only by Refresh when its argument is not null, and null until then.
        /// </summary>
        private GiftBaseInfo _data;
        public Image m_iconImg;
        public GameObject m_originalObj;
        public Text m_original_chip;
        public Text m_chip;
        public GameObject m_sale;
        public GameObject m_new;
        public GameObject m_hot;

        protected override void Start()
        {
            base.Start();
            // Prices again only if Refresh has already supplied data, because refreshPrice reads
            // _data without checking it.
            if (this._data != null)
            {
                this.refreshPrice();
            }
        }

        private GiftPopUpType getGiftPopType()
        {
            // Any entry status not listed below, such as Entry_MySelf_Lobby, keeps the buy type.
            GiftPopUpType type = GiftPopUpType.Type_Store_Buy_Gift;
            switch (m_giftStoreModel.GetGiftStoreEntry())
            {
                case EntryGiftStoreStatus.Entry_StoreSystem:
                    type = GiftPopUpType.Type_Store_Buy_Gift;
                    break;

                case EntryGiftStoreStatus.Entry_MySelf_Table:
                    type = GiftPopUpType.Type_Store_Buy_Gift;
                    break;

                case EntryGiftStoreStatus.Entry_OtherPlayer_Table:
                    type = GiftPopUpType.Type_Player_Send_Gift;
                    break;
            }
            return type;
        }

        public void OnClickStoreItemCallBack(GameObject go)
        {
            GiftPopUpType type = this.getGiftPopType();
            // Listeners receive this item's GiftBaseInfo as the event payload.
            g_dispatcher.Dispatch(GiftStoreEvent.CMD_Open_Store_Gift_Prop, this._data);
        }

        /// <summary>
        /// Requires _data to be set, and writes nothing when m_chip is not assigned.
        /// </summary>
        private void refreshPrice()
        {
            if (m_chip != null)
            {
                if (m_Gifts_Model != null)
                {
                    bool flag = m_Gifts_Model.isHoldPermanentGift(_data.m_gift_id);
                    GiftPopUpType type = this.getGiftPopType();
                    // A gift the user already holds permanently is priced by its last time option,
                    // unless the popup is for sending to another player. Example: held, buy type,
                    // three options gives the price of option index 2. With no options, the label
                    // keeps its previous text.
                    if (flag && ((type != GiftPopUpType.Type_Player_Send_Gift) && (type != GiftPopUpType.Type_Friend_Send_Gift)))
                    {
                        int count = this._data.m_arr_gift_time.Count;
                        if (count > 0)
                        {
                            GiftTimeItemData data = this._data.m_arr_gift_time[count - 1];
                            m_chip.text = FormatUtility.GetFormatOmitChipsNum(data.m_price, true, 2);
                        }
                    }
                    else
                    {
                        m_chip.text = FormatUtility.GetFormatOmitChipsNum(_data.m_gift_price, true, 2);
                    }
                }
                else
                {
                    // Without the user-gifts model, the base gift price is shown.
                    m_chip.text = FormatUtility.GetFormatOmitChipsNum(_data.m_gift_price, true, 2);
                }
            }
        }

        public void Refresh(GiftBaseInfo data)
        {
            // A null argument leaves the item untouched, including the stored data.
            if (data != null)
            {
                this._data = data;
                if (m_iconImg != null)
                {
                    // ImageHelper loads the icon, and _SpriteCallback sets the image to its
                    // sprite's native size when loading reports success.
                    ImageHelper.Instance.updateSpriteImage(this.m_iconImg, 0, data.m_imgUrl, string.Empty, data.m_imgUrl, string.Empty, new LoadImgCallback(this._SpriteCallback));
                }
                this.refreshPrice();
                // A discount counts only when it is strictly between 0 and 100. Example: 20 shows
                // the sale badge with "-20%" and also the original price.
                if ((0f < data.m_buy_discount) && (data.m_buy_discount < 100f))
                {
                    if (m_sale != null)
                    {
                        m_sale.SetActive(true);
                        // The discount text must be on the sale badge's first child.
                        Text component = m_sale.transform.GetChild(0).GetComponent<Text>();
                        if (component != null)
                        {
                            component.text = "-" + data.m_buy_discount.ToString() + "%";
                        }
                    }
                    if (m_original_chip != null)
                    {
                        m_originalObj.SetActive(true);
                        m_original_chip.text = FormatUtility.GetFormatOmitChipsNum(data.m_original_price, true, 2);
                    }
                }
                else
                {
                    if (m_sale != null)
                    {
                        m_sale.SetActive(false);
                    }
                    if (m_originalObj != null)
                    {
                        m_originalObj.SetActive(false);
                    }
                    // The new and hot badges are only updated when there is no discount. Type 0
                    // hides both, 1 shows new, 2 shows hot, and any other value leaves them as
                    // they were.
                    if ((m_new != null) && (m_hot != null))
                    {
                        switch (data.m_gift_icon_Type)
                        {
                            case 0:
                                m_new.SetActive(false);
                                m_hot.SetActive(false);
                                break;

                            case 1:
                                m_new.SetActive(true);
                                m_hot.SetActive(false);
                                break;

                            case 2:
                                m_new.SetActive(false);
                                m_hot.SetActive(true);
                                break;
                        }
                    }
                }
            }
        }

        private void _SpriteCallback(Image img, bool ret)
        {
            if (ret && (img != null))
            {
                img.SetNativeSize();
            }
        }

        [Inject]
        public IGiftStoreModel m_giftStoreModel { get; set; }

        [Inject]
        public IUserGiftsModel m_Gifts_Model { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }
    }
}
