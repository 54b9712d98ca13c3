/*
 * Drives one gift popup that shows a single gift in one of five modes and turns its two action
 * buttons into buy, send, wear/remove or sell actions. RefreshGiftInfo stores the gift and mode,
 * sets the title and icon, then routes to one of three body routines. The store and send modes
 * build a row of duration tabs from the gift's time list. The two bag modes show remaining time,
 * or owned count with sale price. The chosen tab is read back at click time through
 * getBuyGiftTimeLen, and both click handlers end by closing the popup through the dialog pool
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.injector;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using ObdaVel;
using ObdaVel.Main;
using ObdaVel.BagSystem;
using ObdaVel.GameCfg;
using ObdaVel.Lobby;
using ObdaVel.Pattern;
using ObdaVel.Public;
using ObdaVel.UI;

public class BagSystemPopupView : ObdavelEventView
{
    /// <summary>
    /// Dispatcher of this view's own context; every buy command and the sale-popup request from
    /// this view go out through it.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }

    [Inject]
    public IGiftStoreModel m_storeModel { get; set; }

    /// <summary>
    /// Asked in refreshStoreBuyGift whether the user already holds the permanent version of the
    /// gift, which limits the duration tabs in store mode.
    /// </summary>
    [Inject]
    public IUserGiftsModel m_gifts_Model { get; set; }

    /// <summary>
    /// Read at right-button click to choose between the lobby and table buy commands.
    /// </summary>
    [Inject]
    public ISceneStatus m_sceneStatus { get; set; }

    /// <summary>
    /// Owns this popup; OnClickCloseBtn closes it here by its pool view type.
    /// </summary>
    [Inject]
    public IDialogPoolManager dialogManager { get; set; }

    public Text goTextTitle;

    public Image goImgIcon;

    /// <summary>
    /// Container for bag-mode details; shown in the two bag modes and hidden in store and send
    /// modes.
    /// </summary>
    public GameObject goGood;

    public GameObject goDesc;

    public Text goTextDescTitle;

    public Text goTextDescContent;

    public GameObject giftSaleChip;

    public Text goTextPriceTitle;

    public Image goChipImg;

    public Text goTextPriceNum;

    /// <summary>
    /// Container for the duration tab row; shown only in the store and send modes, the opposite of
    /// goGood.
    /// </summary>
    public GameObject goGift;

    public GameObject goLimitTimeGift;

    /// <summary>
    /// Tab control whose transform is also the parent of the duration items; initTab adds one to
    /// this GameObject when none is assigned.
    /// </summary>
    public BaseTabControl m_timeTab;
    /// <summary>
    /// Duration item objects in tab order; the selected tab index from m_timeTab indexes this list
    /// in getBuyGiftTimeLen.
    /// </summary>
    public List<GameObject> m_timeTabBtns = new List<GameObject>();
    /// <summary>
    /// Refilled from the current children of m_timeTab's transform before each store refresh; those
    /// children are deactivated, not destroyed.
    /// </summary>
    public List<GameObject> m_arrGiftTimeItemPool = new List<GameObject>();

    public GameObject goBtnClose;

    public GameObject goBtnLeft;

    public Text goBtnLeftText;

    public GameObject goBtnRight;

    public Text goBtnRightText;

    /// <summary>
    /// Gift being shown; set by RefreshGiftInfo and read later by the click handlers and the sale
    /// popup event.
    /// </summary>
    private GiftBaseInfo m_giftData;
    /// <summary>
    /// Mode from the last refresh; both click handlers switch on it.
    /// </summary>
    private GiftPopUpType m_giftPopType;

    //总时长对应的描述
    int DAY_HOURS = 24;
    /// <summary>
    /// Remaining time in m_last_time is counted in minutes: one day is DAY_HOURS * HOURC_MINS =
    /// 1440 minutes and one hour is 60.
    /// </summary>
    int HOURC_MINS = 60;
    private delegate void OnCloseFinish();

    private OnCloseFinish onCloseFinish;

    /// <summary>
    /// Runs the base setup first, then OnEnter.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.OnEnter();
    }

    /// <summary>
    /// Clears the close callback and turns the Button components on both action buttons back on,
    /// since the click handlers switch them off; a missing Button only logs an error.
    /// </summary>
    public void OnEnter()
    {
        onCloseFinish = null;

        var btnL = goBtnLeft.GetComponent<Button>();
        if (btnL != null)
        {
            btnL.enabled = true;
        }
        else
        {
            Gaple.TFDebugLog.Error("Please check goBtnLeft Button Component is exist !");
        }

        var btnR = goBtnRight.GetComponent<Button>();
        if (btnR != null)
        {
            btnR.enabled = true;
        }
        else
        {
            Gaple.TFDebugLog.Error("Please check goBtnRight Button Component is exist !");
        }
    }

    /// <summary>
    /// Wires the tab callbacks, hands over the freshly built duration items and selects the first,
    /// so a buy with no tab touched uses the first listed duration. Must run after m_timeTabBtns is
    /// filled.
    /// </summary>
    private void initTab()
    {
        if (m_timeTab == null)
        {
            m_timeTab = this.gameObject.AddComponent<BaseTabControl>();
        }
        m_timeTab.PressedItemHandler = _onTabPressed;
        m_timeTab.HighlightItemHandler = _onTabHilighted;
        m_timeTab.ItemSelectedCallback = _onTabChanged;
        m_timeTab.SetItems(m_timeTabBtns);
        m_timeTab.SetSelectedTab(0, true);
    }

    /// <summary>
    /// Pressed and highlighted callbacks both only flip the tab's two state children through
    /// _SetTabSelecdted.
    /// </summary>
    private void _onTabPressed(GameObject obj, bool value)
    {
        if (obj == null)
        {
            return;
        }

        _SetTabSelecdted(obj, value);
    }

    private void _onTabHilighted(GameObject obj, bool value)
    {
        if (null == obj ||
        null == m_timeTab ||
        null == m_timeTab._Items)
        {
            return;
        }

        _SetTabSelecdted(obj, value);
    }

    /// <summary>
    /// The selected index is not stored here; getBuyGiftTimeLen asks the tab control for it at
    /// click time.
    /// </summary>
    private void _onTabChanged(int index)
    {
        if (m_timeTab == null || m_timeTab._Items == null || index < 0 || index >= m_timeTab._Items.Count)
        {
            return;
        }
    }

    /// <summary>
    /// Expects each tab to have at least two children: child 0 is shown while unselected and child
    /// 1 while selected.
    /// </summary>
    private void _SetTabSelecdted(GameObject tab, bool bIsSelected)
    {
        if (null == tab)
        {
            return;
        }

        Transform tabHighlighted = tab.transform.GetChild(0);
        if (tabHighlighted != null)
        {
            tabHighlighted.gameObject.SetActive(!bIsSelected);
        }

        Transform tabpPressed = tab.transform.GetChild(1);
        if (tabpPressed != null)
        {
            tabpPressed.gameObject.SetActive(bIsSelected);
        }
    }

    //pool

    private void _clearItemPools(List<GameObject> arrPool, Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        arrPool.Clear();

        for (int i = 0; i < parent.childCount; i++)
        {
            arrPool.Add(parent.GetChild(i).gameObject);
            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the popup; a null gift is ignored and the previous state kept. Friend and player send
    /// reuse the store layout, which tells the three modes apart for tab filtering and buttons.
    /// </summary>
    public void RefreshGiftInfo(GiftPopUpType giftPopType, GiftBaseInfo data)
    {
        if (data == null)
        {
            return;
        }

        m_giftData = data;
        m_giftPopType = giftPopType;

        //礼物标题 
        if (goTextTitle != null)
        {
            goTextTitle.text = Language.Instance.getStringWithKey("GiftStore.gift_title");
        }

        //礼物图片
        if (goImgIcon != null)
        {
            // Loads the gift picture from its URL; on success _SpriteCallback sizes the Image to
            // the sprite's native size.
            ImageHelper.Instance.updateSpriteImage(goImgIcon
                , 0
                , m_giftData.m_imgUrl
                , string.Empty
                , m_giftData.m_imgUrl
                , string.Empty
                , _SpriteCallback);
        }

        switch (giftPopType)
        {
            case GiftPopUpType.Type_Store_Buy_Gift:
                refreshStoreBuyGift(giftPopType, data);
                break;
            case GiftPopUpType.Type_User_Show_Limit_Gift:
                refreshUserShowLimitGift();
                break;
            case GiftPopUpType.Type_User_Show_Permanent_Gift:
                refreshUserShowPermanentGift();
                break;
            case GiftPopUpType.Type_Friend_Send_Gift:
                refreshStoreBuyGift(giftPopType, data);
                break;
            case GiftPopUpType.Type_Player_Send_Gift:
                refreshStoreBuyGift(giftPopType, data);
                break;
        }
    }

    //Type_Store_Buy_Gift
    //Type_Friend_Send_Gift
    //Type_Player_Send_Gift
    void refreshStoreBuyGift(GiftPopUpType giftPopType, GiftBaseInfo data)
    {
        if (goGood == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGood is nil");
            return;
        }
        goGood.SetActive(false);
        if (goGift == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGift is nil");
            return;
        }
        goGift.SetActive(true);
        // Old items are cleared before reloading so tab indexes line up with m_timeTabBtns.
        m_timeTabBtns.Clear();
        _clearItemPools(m_arrGiftTimeItemPool, m_timeTab.transform);
        bool holdPermanentGift = m_gifts_Model.isHoldPermanentGift(data.m_gift_id);

        List<GiftTimeItemData> arrTimes = data.m_arr_gift_time;
        for (int i = 0; i < arrTimes.Count; i++)
        {
            GiftTimeItemData item = arrTimes[i];

            // When isHoldPermanentGift is true, store mode keeps only entries whose m_time is -1,
            // while both send modes keep every entry. Example: m_time values 7, 30, -1 with the
            // gift held give one tab in store mode and three in friend send.
            if (holdPermanentGift
                && item.m_time != (-1)
                && giftPopType != GiftPopUpType.Type_Player_Send_Gift
                && giftPopType != GiftPopUpType.Type_Friend_Send_Gift)
            {
                continue;
            }

            // Each item is created under m_timeTab's transform, the same parent _clearItemPools
            // scans, so the next refresh hides it.
            GameObject timeItem = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.GiftStore_Popup_Gift_Time_Item, PrefabName.Gift_Store_Path, ResourceType.NotSure, false, m_timeTab.transform, false);

            var contentCpt = timeItem.GetComponent<GiftTimeItem>();
            if (contentCpt != null)
            {
                contentCpt.RefreshView(item);
            }

            m_timeTabBtns.Add(timeItem);
        }
        initTab();

        // Store buy and friend send show only the right button; player send shows both, left for
        // the whole table and right for the chosen player.
        switch (giftPopType)
        {
            case GiftPopUpType.Type_Store_Buy_Gift:

                if (goBtnLeft != null)
                {
                    goBtnLeft.SetActive(false);
                }

                if (goBtnRight != null)
                {
                    goBtnRight.SetActive(true);

                    goBtnRight.GetComponent<Button>().enabled = true;
                }

                if (goBtnRightText != null)
                {
                    goBtnRightText.text = Language.Instance.getStringWithKey("GiftStore.gift_buy_to_self");
                }
                break;
            case GiftPopUpType.Type_Friend_Send_Gift:
                if (goBtnLeft != null)
                {
                    goBtnLeft.SetActive(false);
                }

                if (goBtnRight != null)
                {
                    goBtnRight.SetActive(true);

                    goBtnRight.GetComponent<Button>().enabled = true;
                }

                if (goBtnRightText != null)
                {
                    goBtnRightText.text = Language.Instance.getStringWithKey("GiftStore.gift_send_to_the_player");
                }
                break;
            case GiftPopUpType.Type_Player_Send_Gift:

                if (goBtnLeft != null)
                {
                    goBtnLeft.SetActive(true);
                    goBtnLeft.GetComponent<Button>().enabled = true;
                }

                if (goBtnLeftText != null)
                {
                    goBtnLeftText.text = Language.Instance.getStringWithKey("GiftStore.gift_send_to_all_table");
                }

                if (goBtnRight != null)
                {
                    goBtnRight.SetActive(true);
                }

                if (goBtnRightText != null)
                {
                    goBtnRightText.text = Language.Instance.getStringWithKey("GiftStore.gift_send_to_the_player");
                }
                break;
        }
    }

    //我的背包中的礼物

    void refreshUserShowLimitGift()
    {
        if (goGood == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGood is nil");
            return;
        }
        goGood.SetActive(true);

        if (goGift == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGift is nil");
            return;
        }
        goGift.SetActive(false);

        if (giftSaleChip == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|giftSaleChip is nil");
            return;
        }
        giftSaleChip.SetActive(false);

        if (goGift == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGift is nil");
            return;
        }
        goGift.SetActive(false);

        if (goTextDescTitle != null)
        {
            string val = Language.Instance.getStringWithKey("GiftStore.gift_time_left");
            goTextDescTitle.text = val;
        }

        if (goTextDescContent != null)
        {
            string val = string.Empty;

            // Picks the largest whole unit and drops the remainder: 3000 gives 3000/1440 = 2 days,
            // 150 gives 150/60 = 2 hours, 45 stays 45 minutes.
            int lastTime = m_giftData.m_last_time;
            if (lastTime >= DAY_HOURS * HOURC_MINS)
            {
                string dayStr = Language.Instance.getStringWithKey("GiftStore.gift_time_of_day");
                int dayVal = lastTime / (DAY_HOURS * HOURC_MINS);
                // When LanVInt is 1 the unit word gets an appended s for values above 1; for any
                // other LanVInt the localized word is used as is.
                if (Singleton<MainConfig>.Instance.LanVInt == 1)
                {
                    dayStr = dayVal > 1 ? string.Format("{0}s", dayStr) : dayStr;
                }
                val = string.Format("{0} {1}", dayVal, dayStr);
            }
            else if (lastTime >= HOURC_MINS)
            {
                string hourStr = Language.Instance.getStringWithKey("GiftStore.gift_time_of_hour");
                int HourVal = lastTime / HOURC_MINS;
                if (Singleton<MainConfig>.Instance.LanVInt == 1)
                {
                    hourStr = HourVal > 1 ? string.Format("{0}s", hourStr) : hourStr;
                }
                val = string.Format("{0} {1}", HourVal, hourStr);
            }
            else
            {
                string minStr = Language.Instance.getStringWithKey("GiftStore.gift_time_of_min");
                if (Singleton<MainConfig>.Instance.LanVInt == 1)
                {
                    minStr = lastTime > 1 ? string.Format("{0}s", minStr) : minStr;
                }
                val = string.Format("{0} {1}", lastTime, minStr);
            }

            goTextDescContent.text = val;
        }
        // Rebuilds the description layout after the text change so its size follows the new
        // content.
        if (goDesc != null)
        {
            RectTransform layout = goDesc.GetComponent<RectTransform>();
            StartCoroutine(UpdateLayout(layout));
        }
        //按钮
        if (goBtnLeft != null)
        {
            goBtnLeft.SetActive(true);

            goBtnLeft.GetComponent<Button>().enabled = true;
        }

        if (goBtnLeftText != null)
        {
            // Label follows m_is_using: take-off text while the gift is in use, take-on otherwise;
            // OnClickLeftBtn sends the matching -1 or 1.
            goBtnLeftText.text = m_giftData.m_is_using ? Language.Instance.getStringWithKey("GiftStore.gift_take_off") : Language.Instance.getStringWithKey("GiftStore.gift_take_on");
        }

        if (goBtnRight != null)
        {
            goBtnRight.SetActive(false);
        }
    }

    /// <summary>
    /// Forces an immediate layout rebuild, waits to the end of the frame, and if the rect still has
    /// zero width rebuilds once more and waits another frame. Runs as a coroutine, so this
    /// GameObject must be active.
    /// </summary>
    private IEnumerator UpdateLayout(RectTransform rect)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

        yield return new WaitForEndOfFrame();

        Vector3 vecScale = rect.localScale;

        float width = rect.rect.width;
        float height = rect.rect.height;

        if (rect.rect.width == 0)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// Bag view of a permanent gift: shows the owned count and per-unit sale price, the wear/remove
    /// toggle on the left and sell on the right.
    /// </summary>
    void refreshUserShowPermanentGift()
    {
        if (goGood == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGood is nil");
            return;
        }
        goGood.SetActive(true);
        if (goGift == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|goGift is nil");
            return;
        }
        goGift.SetActive(false);
        if (goTextDescTitle != null)
        {
            string val = Language.Instance.getStringWithKey("GiftStore.gift_amount");
            goTextDescTitle.text = val;
        }

        if (goTextDescContent != null)
        {
            string val = m_giftData.m_gift_count_num.ToString();
            goTextDescContent.text = val.ToString();
        }

        if (giftSaleChip == null)
        {
            Gaple.TFDebugLog.Error("refreshUserShowLimitGift|giftSaleChip is nil");
            return;
        }
        giftSaleChip.SetActive(true);
        //出售单价
        RectTransform layout = giftSaleChip.GetComponent<RectTransform>();
        StartCoroutine(UpdateLayout(layout));

        if (goTextPriceTitle != null && goTextPriceNum != null)
        {
            goTextPriceTitle.gameObject.SetActive(true);
            goTextPriceTitle.text = Language.Instance.getStringWithKey("GiftStore.gift_sell_unit_price");
            goTextPriceNum.text = FormatUtility.GetFormatOmitChipsNum(m_giftData.m_sell_price, true, 2);
        }
        if (goBtnLeft != null)
        {
            goBtnLeft.SetActive(true);
        }
        if (goBtnLeftText != null)
        {
            goBtnLeftText.text = m_giftData.m_is_using ? Language.Instance.getStringWithKey("GiftStore.gift_take_off") : Language.Instance.getStringWithKey("GiftStore.gift_take_on");
        }
        if (goBtnRight != null)
        {
            goBtnRight.SetActive(true);

            goBtnRight.GetComponent<Button>().enabled = true;
        }

        if (goBtnRightText != null)
        {
            goBtnRightText.text = Language.Instance.getStringWithKey("GiftStore.gift_sell");
        }
    }

    /// <summary>
    /// Icon load callback; only a successful load with a live Image resizes it.
    /// </summary>
    private void _SpriteCallback(Image img, bool ret)
    {
        if (ret && img != null)
        {
            img.SetNativeSize();
        }
    }

    /// <summary>
    /// Duration of the selected tab, taken from that item's GiftTimeItem data; 0 when the list slot
    /// is null. Relies on initTab having run so the tab index matches m_timeTabBtns.
    /// </summary>
    int getBuyGiftTimeLen
    {
        get
        {
            int index = m_timeTab.GetLastSelectedIndex();
            GameObject obj = m_timeTabBtns[index];
            int timeVal = 0;
            if (obj != null)
            {
                var timeItem = obj.GetComponent<GiftTimeItem>();
                timeVal = timeItem.GetTimeItemData().m_time;
            }
            return timeVal;
        }
    }

    /// <summary>
    /// Switches its own Button off, then acts by mode: both bag modes toggle the show state through
    /// the HTTP service and player send buys for the whole table; store and friend modes send
    /// nothing. Plays the close button's sound and closes the popup in every mode.
    /// </summary>
    public void OnClickLeftBtn()
    {
        goBtnLeft.GetComponent<Button>().enabled = false;
        switch (m_giftPopType)
        {
            case GiftPopUpType.Type_Store_Buy_Gift:
                break;
            case GiftPopUpType.Type_User_Show_Limit_Gift:
                uint userId = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                // isShow is -1 to take an in-use gift off and 1 to put it on; the outcome arrives
                // as the service's reply event, not here.
                Singleton<BagSystemHttpService>.Instance.RequestShowGift(userId, m_giftData.m_gift_id, m_giftData.m_row_id, m_giftData.m_is_using ? -1 : 1);
                break;
            case GiftPopUpType.Type_User_Show_Permanent_Gift:
                uint userId2 = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
                Singleton<BagSystemHttpService>.Instance.RequestShowGift(userId2, m_giftData.m_gift_id, m_giftData.m_row_id, m_giftData.m_is_using ? -1 : 1);
                break;
            case GiftPopUpType.Type_Friend_Send_Gift:
                break;
            case GiftPopUpType.Type_Player_Send_Gift:
                // All buy payloads in this view share this order: gift, duration, buy type.
                object[] objs = new object[] { m_giftData, getBuyGiftTimeLen, GiftBuyType.Type_Buy_To_All_Table };
                g_dispatcher.Dispatch(GiftStoreEvent.CMD_Table_Click_Buy_Gift, objs);
                break;
        }

        var pC = goBtnClose.GetComponent<ObdavelPlaySound>();
        if (pC != null)
        {
            pC.Play();
        }
        OnClickCloseBtn();
    }

    /// <summary>
    /// Switches its own Button off, then dispatches by mode; store and friend modes pick the lobby
    /// or table command from the current scene and send nothing in any other scene. The permanent
    /// bag mode asks for the sale popup and plays this button's own sound; other modes play the
    /// close button's sound. The popup closes in every case.
    /// </summary>
    public void OnClickRightBtn()
    {
        goBtnRight.GetComponent<Button>().enabled = false;
        bool bCloseMe = false;
        switch (m_giftPopType)
        {
            case GiftPopUpType.Type_Store_Buy_Gift:
                object[] objs = new object[] { m_giftData, getBuyGiftTimeLen, GiftBuyType.Type_Buy_To_Self };
                if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                {
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Lobby_Click_Buy_Gift, objs);
                }
                else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                {
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Table_Click_Buy_Gift, objs);
                }
                break;
            case GiftPopUpType.Type_User_Show_Limit_Gift:
                break;
            case GiftPopUpType.Type_User_Show_Permanent_Gift:

                openSalePopup();
                bCloseMe = true;
                break;
            case GiftPopUpType.Type_Friend_Send_Gift:
                object[] objs3 = new object[] { m_giftData, getBuyGiftTimeLen, GiftBuyType.Type_Buy_To_Friend };
                if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                {
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Lobby_Click_Buy_Gift, objs3);
                }
                else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                {
                    g_dispatcher.Dispatch(GiftStoreEvent.CMD_Table_Click_Buy_Gift, objs3);
                }
                break;
            case GiftPopUpType.Type_Player_Send_Gift:
                object[] objs4 = new object[] { m_giftData, getBuyGiftTimeLen, GiftBuyType.Type_Buy_To_Other };
                g_dispatcher.Dispatch(GiftStoreEvent.CMD_Table_Click_Buy_Gift, objs4);
                break;
        }

        if (bCloseMe)
        {
            var pC = goBtnRight.GetComponent<ObdavelPlaySound>();
            if (pC != null)
            {
                pC.Play();
            }
        }
        else
        {
            var pC = goBtnClose.GetComponent<ObdavelPlaySound>();
            if (pC != null)
            {
                pC.Play();
            }
        }

        OnClickCloseBtn();
    }

    /// <summary>
    /// Hands the current gift to whatever handles the sale popup event.
    /// </summary>
    private void openSalePopup()
    {
        g_dispatcher.Dispatch(GiftStoreEvent.EVENT_OPEN_SALE_POPUP_VIEW, m_giftData);
    }

    /// <summary>
    /// Returns this popup to the dialog pool manager by its pool type; both click handlers end
    /// here.
    /// </summary>
    public void OnClickCloseBtn()
    {
        dialogManager.CloseView(PoolViewType.Gift_Popup_View);
    }

    /// <summary>
    /// Drops the gift reference after the base cleanup.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_giftData = null;
    }
}
