/*
 * Runs the main store window. On Start it requests channel and goods data through the
 * cross-context dispatcher, then plays the enter animation, keeping the goods list disabled until
 * that clip has run. RefreshChannelView builds one channel object per pay type and merchant items
 * under it, records each item's MerchantData, and selects the first item. SelectedTab highlights
 * the chosen item, stores its merchant and pay type in IStoreListScrollData and refreshes the
 * goods list, which the list filler reads. Other methods update discount badges, the carried-chip
 * label and the feedback red point, or open the SMS pay dialog and the history view.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using ObdaVel.Payment;
using ObdaVel.Lobby;
using ObdaVel.GameCfg;
using ObdaVel.Public;
using ObdaVel.Feedback;
using ObdaVel.Main;

public class StoreView : EventView {

    /// <summary>
    /// Dispatched on this view's dispatcher at the end of OnEnter.
    /// </summary>
    internal static string UPDATE_FEEDBACK_RED_POINT="UPDATE_FEEDBACK_RED_POINT";
    /// <summary>
    /// 顶端菜单TabBar
    /// </summary>
    public StoreTabBar topScoreTabBar;
    /// <summary>
    /// 商品列表
    /// </summary>
    public ListScrollRect m_SmsListRect;

    /// <summary>
    /// 商城和vip界面
    /// </summary>
    public GameObject m_channelList;
    // 汇款方式
    public GameObject m_channelView;
    public GameObject m_smsPayView;
    public GameObject m_chipText;

    public Animation m_enterAnim;

    //商店Scroll数据
    [Inject]
    public IStoreListScrollData     m_StoreListData { set; get; }
    //对话框管理器
    [Inject]
    public IDialogPoolManager       m_manager { get; set; }
    [Inject(ContextKeys.CONTEXT)]
    public IContext                 m_context { get; set; }
    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher         m_crossDispatcher { get; set; }
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher         m_globalDispatcher { get; set; }

    public GameObject m_goFeedBackRedPoint;               //反馈按钮红点

    /// <summary>
    /// Maps each merchant item object to its data. RefreshChannelView fills it, and SelectedTab and
    /// UpdateChannelDiscount read it.
    /// </summary>
    private Dictionary<GameObject, MerchantData> m_arrMerchantDatas = new Dictionary<GameObject, MerchantData>();
    /// <summary>
    /// Merchant items in the order they were created; the item at index 0 becomes the default
    /// selection.
    /// </summary>
    private List<GameObject> arrTabItems = new List<GameObject>();
    /// <summary>
    /// Pay types that already have a channel object, so later groups and calls reuse that object
    /// instead of loading another.
    /// </summary>
    private List<PayType> arrHasPayType = new List<PayType>();
    /// <summary>
    /// The channel object for each pay type, also used by SelectedTab to find the selected item's
    /// channel.
    /// </summary>
    private Dictionary<PayType, GameObject> arrChanelGroup = new Dictionary<PayType, GameObject>();
    protected override void Start()
    {
        base.Start();
        // Entering runs from Start, so it happens once the view first becomes active.
        OnEnter();
    }
    /// <summary>
    /// 按照进入游戏的方式，确定顶端菜单TabBar选中项
    /// </summary>
    public void ShowDefaultTopStoreTabBar()
    {
        if (null != topScoreTabBar)
        {
            topScoreTabBar.SetDefaultSelectTab();
        }
        else
        {
            Gaple.TFDebugLog.Error("StoreView | Please Check topScoreTabBar !");
        }
    }
    public void OnEnter()
    {
        // Refresh requests go across contexts, while CMD_Entered_View and the red point event stay
        // on this view's own dispatcher.
        m_crossDispatcher.Dispatch(StoreEvent.Event_Refresh_Channel_View);
        m_crossDispatcher.Dispatch(StoreEvent.CMD_Rrfresh_Goods_View_Event);
        dispatcher.Dispatch(StoreEvent.CMD_Entered_View);
        // The list stays disabled until _EnterAnimFinished re-enables it.
        if (null != m_SmsListRect)
            m_SmsListRect.enabled = false;
        PlayOpenAnim();

        dispatcher.Dispatch(UPDATE_FEEDBACK_RED_POINT);
    }
    private void OnExit()
    {
        // Switches the sound to the close-window clip before playing it, then sends the close
        // event and returns the view to the dialog pool.
        ObdavelPlaySound playSound = GetComponent<ObdavelPlaySound>();
        if (null != playSound)
        {
            playSound.ButtonClickSound = AudioType.Common_ClosePopWindow;
            playSound.Play();
        }
        dispatcher.Dispatch(StoreEvent.CMD_Close_Store_View_Event);
        if (null != m_manager)
        {
            m_manager.CloseView(PoolViewType.Store_View);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="arrDatas"></param>
    public void RefreshChannelView(List<List<MerchantData>> arrDatas)
    {
        // Nothing is built while the window is inactive, so data arriving then is dropped.
        if (null == arrDatas || arrDatas.Count <= 0 || false == gameObject.activeSelf)
        {
            return;
        }
        for (int i = 0; i < arrDatas.Count; i++)
        {
            List<MerchantData> merchantGroup = arrDatas[i];
            // curPayType lets consecutive merchants of the same type reuse one channel lookup.
            PayType curPayType = PayType.UnKnown;
            GameObject goChannels = null;
            StoreChannelItem channelVew = null;
            for (int j = 0; j < merchantGroup.Count; j++)
            {
                //刷商户
                var merchantData = merchantGroup[j];
                PayType payType = (PayType)merchantData.m_pay_type;
                if (payType != curPayType)
                {
                    // SMS channels are hidden below the configured pay level. Because curPayType
                    // is not updated on skip, each SMS merchant in the group re-checks the level
                    // and is skipped.
                    if (payType == PayType.PaySms && GameCfgMgr.GetInstance().GetPayLevelLimit() > GlobalUserBaseInfo.GetInstance().GetUserInfo().userLevel)
                    {
                        continue;
                    }

                    // A pay type seen in an earlier call or group reuses its existing channel
                    // object and its channel view.
                    if (arrHasPayType.Contains(payType))
                    {
                        goChannels = arrChanelGroup[payType];
                        channelVew = goChannels.GetComponent<StoreChannelItem>();
                    }
                    else
                    {
                        arrHasPayType.Add(payType);
                        // A new channel object is loaded under m_channelList and tagged with its
                        // pay type.
                        goChannels = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Store_Tree_Item_Name, PrefabName.Store_Path, ResourceType.NotSure, false, m_channelList.transform, false);
                        if (null == goChannels)
                        {
                            Gaple.TFDebugLog.Error("StoreView::RefreshChannelView is error, merchantGroup is null, j : ", j);
                            // A failed load ends only the current group; later groups are still
                            // processed.
                            break;
                        }
                        arrChanelGroup[payType] = goChannels;
                        channelVew = goChannels.GetComponent<StoreChannelItem>();
                        if (null != channelVew)
                        {
                            channelVew.RefreshPayTypeData(payType);
                        }
                    }
                    curPayType = payType;
                }

                // Merchants whose channel has no view or no merchant container are skipped.
                if (null == channelVew || null == channelVew.m_merchant)
                {
                    continue;
                }
                GameObject goItem = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Store_Merchant_Item_Name, PrefabName.Store_Path, ResourceType.NotSure, false, channelVew.m_merchant.transform, false);
                if (null == goItem)
                {
                    Gaple.TFDebugLog.Error("StoreView::RefreshChannelView is error, channel is null, i : ", i);
                    break;
                }
                // Each item is named after its merchant's pay name.
                goItem.transform.name = merchantData.m_pay_name;
                arrTabItems.Add(goItem);
                m_arrMerchantDatas[goItem] = merchantData;
                // Items are created hidden.
                goItem.SetActive(false);
                StoreMerchantItem item = goItem.GetComponent<StoreMerchantItem>();
                if (null != item)
                {
                    // The data is set while the item is inactive, so it is in place before the
                    // item's Start builds its icons.
                    item.SetMerchantData(merchantData);
                }
            }
        }
        // arrTabItems also holds items from earlier calls, so index 0 is the earliest item
        // created.
        if (arrTabItems.Count > 0)
        {
            //设定默认
            SelectedTab(arrTabItems[0]);
        }
    }
    /// <summary>
    /// 选中页签时，刷新列表
    /// </summary>
    /// <param name="go"></param>
    public void SelectedTab(GameObject go)
    {
        // Only sets the tab-switch sound here; it is not played in this method.
        ObdavelPlaySound playSound = GetComponent<ObdavelPlaySound>();
        if (null != playSound)
        {
            playSound.ButtonClickSound = AudioType.Common_SwitchTabBtn;
        }
        // Highlights the chosen item and returns every other item to its normal state.
        for (int i = 0; i < arrTabItems.Count; i++)
        {
            if (go != arrTabItems[i])
            {
                _showItemChange(arrTabItems[i], false);
            }
            else
            {
                _showItemChange(arrTabItems[i], true);
            }
        }
        if (null != m_arrMerchantDatas && m_arrMerchantDatas.ContainsKey(go))
        {
            MerchantData merchantData = m_arrMerchantDatas[go];
            //同时需要显示渠道图标
            GameObject goParent = null;
            // Shows the channel that owns the selected merchant, found by its pay type.
            bool r = arrChanelGroup.TryGetValue((PayType)merchantData.m_pay_type, out goParent);
            if (r)
            {
                StoreChannelItem channl = goParent.GetComponent<StoreChannelItem>();
                if (null != channl)
                {
                    channl.ShowChannelItem(true);
                    channl.ShowMerchantParentPoint(true);
                }
            }
            // The scroll data must be set before RefreshGoodsView, because the list filler reads
            // the merchant and pay type from it.
            m_StoreListData.SetMerchantType(merchantData.m_payMerchant);
            m_StoreListData.SetPayType(merchantData.m_pay_type);
            RefreshGoodsView();
        }
    }
    private void _showItemChange(GameObject go, bool isSelect)
    {
        StoreMerchantItem merchantItem = go.GetComponent<StoreMerchantItem>();
        if (null == merchantItem)
        {
            return;
        }
        merchantItem.SelectItem(isSelect);
    }

    /// <summary>
    /// 刷新充值金额列表界面
    /// </summary>
    public void RefreshGoodsView()
    {
        if (null == m_SmsListRect)
        {
            return;
        }
        // Skipped while the window is inactive, like RefreshChannelView.
        if (false == gameObject.activeSelf)
        {
            return;
        }
        m_SmsListRect.RefreshContent();
    }

    /// <summary>
    /// 显示充值渠道角标
    /// </summary>
    public void UpdateChannelDiscount(Dictionary<StoreMerchantType, int> arrChannelDiscounts)
    {
        // Discounts are keyed by merchant type, so all items sharing a merchant type get the same
        // badge, and types missing from the map keep their current badge.
        if (null == m_arrMerchantDatas || m_arrMerchantDatas.Count <= 0)
        {
            return;
        }
        foreach (var item in m_arrMerchantDatas)
        {
            StoreMerchantType type = item.Value.m_payMerchant;
            int discount = -1;
            if (null == arrChannelDiscounts)
            {
                return;
            }
            bool isRes = arrChannelDiscounts.TryGetValue(type, out discount);
            if (false == isRes)
            {
                continue;
            }
            StoreMerchantItem itemView = item.Key.GetComponent<StoreMerchantItem>();
            if (null == itemView)
            {
                continue;
            }
            itemView.RefreshDiscount(discount);
        }
    }

    public void SetCarryChips(long chips)
    {
        if (null != m_chipText)
        {
            UnityEngine.UI.Text text = m_chipText.GetComponent<UnityEngine.UI.Text>();
            if (null != text)
            {
                // The chip count is converted to an unsigned value for the shared number
                // formatter.
                text.text = FormatUtility.GetFormatTotalChipsNum(System.Convert.ToUInt64(chips));
            }
        }
    }
    public void PlayOpenAnim()
    {
        ObdavelPlaySound playSound = GetComponent<ObdavelPlaySound>();
        if (null != playSound)
        {
            playSound.Play();
        }
        // The object is activated before the animation plays, since an inactive object would not
        // animate.
        gameObject.SetActive(true);
        if(m_enterAnim!=null)
        {
            m_enterAnim.Play();
            DG.Tweening.Sequence seqPool = DG.Tweening.DOTween.Sequence();
            // A DOTween sequence waits for the length of the MallSystem_Enter clip and then
            // re-enables the goods list.
            seqPool.AppendInterval(m_enterAnim.GetClip("MallSystem_Enter").length).AppendCallback(_EnterAnimFinished);
        }
    }
    void _EnterAnimFinished()
    {
        if (m_SmsListRect != null)
            m_SmsListRect.enabled = true;
    }
    /// <summary>
    /// Resets the top tabs to tab 0, then runs OnExit's sound, close event and pool close.
    /// </summary>
    public void PlayCloseAnim()
    {
        if (null != topScoreTabBar)
        {
            topScoreTabBar.Reset();
        }
        OnExit();
    }

    public void OpenSmsPayDlg(PayChipData data)
    {
        if (null == data || null == m_smsPayView)
        {
            return;
        }
        m_smsPayView.SetActive(true);
        StoreSmsPayView storeSmsPayView = m_smsPayView.GetComponent<StoreSmsPayView>();
        // Fills the dialog with the chosen goods after showing it.
        storeSmsPayView.RefreshView(data);
    }
    public void OnHistoryBtnCallback(GameObject go)
    {
        m_manager.OpenView(PoolViewType.Store_History_View);
    }
    /// <summary>
    /// 反馈按钮点击
    /// </summary>
    /// <param name="go"></param>
    public void OnClickFeedBackBtnClick(GameObject go)
    {
        // The payload tells the feedback handler that the issue type is a payment issue, together
        // with the flag true.
        m_globalDispatcher.Dispatch(FeedbackEvent.CMD_CLICK_FEEDBACK_WINDOWN_BTN,new object[]{FeedbackType.PaymentIssue,true});
    }
    /// <summary>
    /// 显示红点
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowFeedBackRedPoint(bool isShow)
    {
        // A missing red point object is logged, and no state changes.
        if(null==m_goFeedBackRedPoint)
        {
            Gaple.TFDebugLog.Error("StoreView:ShowFeedBackRedPoint,m_goFeedBackRedPoint is null");
            return ;
        }
        m_goFeedBackRedPoint.SetActive(isShow);
    }
}
