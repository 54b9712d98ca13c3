/*
 * Drives a popup for selling a quantity of one gift. Refresh stores the gift and fills the labels;
 * the keypad, plus, minus, max and delete handlers then edit the quantity text and recompute the
 * total price. OnClickSale reads that text back and sends the sale request. Every quantity handler
 * reads the gift stored by Refresh, so Refresh must run with a non-null gift before any of them is
 * used. The sale handler disables its button before closing the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Gaple;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Payment;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.BagSystem;

public class BagSystemSalePopupView : ObdavelEventView
{
    public Text goTextGiftName;
    public Image goImgIcon;
    public Text goTextContent;
    public Text goTextNumber;
    public GameObject giftSaleChip;
    public Text goTextPrice;
    public Text goTextPriceNumber;
    public Button goSaleBtn;
    public Text goTextSale;
    public Text goTextInput;

    /// <summary>
    /// Keypad view opened by OnClickInput; it is kept so the view stays reachable after its
    /// callbacks are wired to this popup.
    /// </summary>
    private GameObject mKeyBoard;

    /// <summary>
    /// Gift being sold, set only by a Refresh call with non-null data; the quantity handlers and
    /// the sale handler read its count, price and id.
    /// </summary>
    private GiftBaseInfo _data;
    private int _number;
    [Inject]
    public IDialogPoolManager dialogManager { get; set; }
    protected override void Start()
    {
        base.Start();
        // Runs OnEnter on first start so the sell label and the enabled button are in place before
        // the popup is refreshed.
        OnEnter();
    }
    public void OnEnter()
    {
        if(goTextSale != null)
        {
            goTextSale.text = Language.Instance.getStringWithKey("GiftStore.gift_sell");
        }
        if (goSaleBtn != null)
        {
            // Re-enables the sell button, which OnClickSale disables on the sender it is given.
            goSaleBtn.enabled = true;
        }
    }
    public void Refresh(GiftBaseInfo data)
    {
        if (data == null)
        {
            // A null gift leaves the old _data and the old labels untouched.
            return;
        }
        _data = data;
        if(goTextGiftName != null)
        {
            goTextGiftName.text = Language.Instance.getStringWithKey("GiftStore.gift_title");
        }
        if (goImgIcon != null)
        {
            ImageHelper.Instance.updateSpriteImage(goImgIcon, 0, _data.m_imgUrl, string.Empty, _data.m_imgUrl, string.Empty, _GetSpriteCallback);
        }
        if(goTextContent != null)
        {
            goTextContent.text = Language.Instance.getStringWithKey("GiftStore.gift_amount");
        }
        if(goTextInput != null)
        {
            // The quantity starts at the full owned count, and the price below is computed for
            // that count.
            goTextInput.text = _data.m_gift_count_num.ToString();
        }
        if(goTextNumber != null)
        {
            goTextNumber.text = ObdaVel.Utils.StringBuilderHelper.GetPathString(Language.Instance.getStringWithKey("GiftStore.gift_max"), " ", _data.m_gift_count_num.ToString());
        }
        if(goTextPrice != null)
        {
            goTextPrice.text = Language.Instance.getStringWithKey("GiftStore.gift_sell_unit_price");
        }
        if(goTextPriceNumber != null)
        {
            // Total price is count times unit price, widened to ulong before multiplying so large
            // products do not wrap as int. For example, 5 gifts at 2000 each gives 10000, which is
            // then formatted.
            goTextPriceNumber.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64((ulong)_data.m_gift_count_num * data.m_sell_price), true, 2);
        }
        if(giftSaleChip != null && giftSaleChip.activeSelf)
        {
            RectTransform rect = giftSaleChip.GetComponent<RectTransform>();
            // The chip layout is rebuilt in a coroutine so it runs after the new price text is set
            // and again at the end of the frame.
            StartCoroutine(UpdateLayout(rect));

        }
    }

    IEnumerator UpdateLayout(RectTransform rect)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
        Vector3 vecScale = rect.transform.localScale;
        float width = rect.rect.width;
        float height = rect.rect.height;
        // A zero width after the first pass means the layout was not ready yet, so it is rebuilt
        // once more after another frame.
        if (rect.rect.width == 0)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();
        }
    }

    void _GetSpriteCallback(Image img, bool ret)
    {
        if (ret)
        {
            // Resizes the icon to the loaded sprite's own size, but only when the load reports
            // success.
            img.SetNativeSize();
        }
    }
    /// <summary>
    /// Writes unit price times the given quantity into the price label; it needs _data and
    /// goTextPriceNumber to be set.
    /// </summary>
    private void updateSellPrice(ulong ulSellNum)
    {
        ulong ulSellPrice = _data.m_sell_price * ulSellNum;
        goTextPriceNumber.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(ulSellPrice), true, 2);
    }

    public void OnClickInput()
    {
        mKeyBoard = dialogManager.OpenView(PoolViewType.KeyPad_View);
        // Moving the keypad to the last sibling draws it above this popup.
        mKeyBoard.transform.SetAsLastSibling();
        KeyPadView keyboard = mKeyBoard.GetComponent<KeyPadView>();
        keyboard.m_keyPadOnClickDelete = OnClickDelBtn;
        keyboard.m_keyPadOnClickNumber = OnClickNumBtn;
    }
    //键盘点击事件
    public void OnClickNumBtn(int clickNum)
    {
        if (clickNum == -1)
        {
            TFDebugLog.Error("OnClickNumBtn | clickNum: check num btn");
            return;
        }

        int maxCount = _data.m_gift_count_num;

        String strInput = goTextInput.text;

        if (maxCount < 10)
        {
            // With fewer than 10 gifts, each key replaces the whole quantity with that one digit.
            // A 0 becomes 1, so the count never drops to zero.
            clickNum = (clickNum == 0) ? 1 : clickNum;
            strInput = clickNum.ToString();
        }
        else
        {
            // With 10 or more gifts, digits are appended to the current text.
            strInput += clickNum.ToString();
        }

        int s32Num = -1;
        // Parsing fails when the appended digits go past int range; the input is then left
        // unchanged.
        if (!int.TryParse(strInput, out s32Num))
        {
            TFDebugLog.Error("OnClickNumBtn | num: check num btn");
            return;
        }

        int retNum = -1;
        // Values above the owned count are clamped down. For example, with 25 owned, text "3" and
        // key 7 give 37, which is shown as 25.
        retNum = s32Num > maxCount ? maxCount : s32Num;
        if (retNum == -1)
        {
            TFDebugLog.Error("OnClickNumBtn | retNum: check num btn");
            return;
        }

        goTextInput.text = retNum.ToString();
        updateSellPrice((ulong)retNum);
    }
    public void OnClickDelBtn(GameObject go)
    {
        string strInput = goTextInput.text;
        // Deleting drops the last digit. For example, "125" becomes "12".
        if (strInput.Length > 1)
        {
            strInput = strInput.Remove(strInput.Length - 1);
            goTextInput.text = strInput;
        }
        else if (strInput.Length == 1)
        {
            // Deleting a single digit resets the quantity to "1", not to empty or zero.
            strInput = "1";
            goTextInput.text = strInput;
        }
        else
        {
            // Empty text leaves both the quantity and the price unchanged.
            return;
        }


        int s32Num = -1;
        if (int.TryParse(strInput, out s32Num))
        {
            updateSellPrice((ulong)s32Num);
        }
    }
    //出售
    public void OnClickSale(GameObject sender)
    {
        if(sender != null)
        {
            Button btnSale = sender.GetComponent<Button>();
            if(btnSale != null)
            {
                // Disabling the tapped button blocks repeat taps while the request is made and the
                // popup closes.
                btnSale.enabled = false;
            }
        }


        if (!String.IsNullOrEmpty(goTextInput.text))
        {
            int nNumber = Convert.ToInt32(goTextInput.text);
            // The request is sent only for a nonzero count that is no more than the owned count.
            // In every case the popup then closes.
            if(nNumber != 0 && nNumber <= _data.m_gift_count_num)
            {
                Singleton<BagSystemHttpService>.Instance.ReqestSaleGift(_data.m_gift_id, nNumber);
            }
        }
        //销毁当前弹窗
        OnClickCloseBtn();
    }
    //数量拉到最大
    public void OnClickMaxBtn()
    {
        goTextInput.text = _data.m_gift_count_num.ToString();
        updateSellPrice((ulong)_data.m_gift_count_num);
    }

    public void OnClickAddBtn()
    {
        string strInput = goTextInput.text;
        int numInput = -1;
        if (int.TryParse(strInput, out numInput))
        {
            // Incrementing stops at the owned count; the price is refreshed either way.
            if (numInput < _data.m_gift_count_num)
            {
                numInput++;
                goTextInput.text = numInput.ToString();
            }

            updateSellPrice((ulong)numInput);
        }
    }
    public void OnClickMinuBtn()
    {
        string strInput = goTextInput.text;
        int numInput = -1;
        if (int.TryParse(strInput, out numInput))
        {
            // Decrementing stops at 1, so the count never reaches zero.
            if (numInput > 1)
            {
                numInput--;
                goTextInput.text = numInput.ToString();
            }

            updateSellPrice((ulong)numInput);
        }
    }

    public void OnClickCloseBtn()
    {
        dialogManager.CloseView(PoolViewType.Gift_Sale_Popup_View);
    }
}
