/*
 * Drives the ranking panel, where a top tab (Today/Total) and a left tab (World/Friends) together
 * pick one of four ranking lists. Changing either tab updates the highlight children that InitView
 * cached, then runs UpdeteTabSelectedState. That method hides all four lists and dispatches a
 * selection event. On the first visit to a list since OnEnter, it also requests that list from
 * RankHttpService and shows the loading overlay. Four loaded flags, cleared by OnEnter, stop a
 * list from being requested twice. The Show*ListScrollview methods read the injected rank model to
 * write the player's own rank text and switch each scroll list and its filler on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Pattern;
using ObdaVel.Rank;
using ObdaVel.Lobby;
using strange.extensions.injector;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using System;

/// <summary>
/// 游戏排行榜界面
/// </summary>
public class RankView : ObdavelEventView
{ 
    /// <summary>
    /// Top tab buttons. InitView finds their highlight and text children, and the top-tab helpers
    /// toggle those children rather than the buttons themselves.
    /// </summary>
    public GameObject m_TabBtnToday;            // 今日按钮
    public GameObject m_TabBtnTotal;            // 总计按钮

    /// <summary>
    /// Left tab buttons. InitView wires pointer handlers onto them and caches their "Normol" and
    /// "Highlight" children.
    /// </summary>
    public GameObject m_LTabBtnWorld;           // 世界按钮
    public GameObject m_LTabBtnFriends;         // 好友按钮

    public GameObject m_BtnClose;               // 关闭界面

    public GameObject m_goNoTodayRecord;        // 没有今日记录等文本
    public Text m_textNoTodayRecord;            // 没有今日记录等文本
    public GameObject m_RootNoFriends;          // 无好友文本底
    public Text m_textNoFriends;                // 无好友文本

    /// <summary>
    /// Each list root is expected to carry a ListScrollRect and its matching item filler, which the
    /// Show*ListScrollview methods enable or disable together.
    /// </summary>
    public GameObject m_SvWorldTodayList;       // 世界今日列表
    public GameObject m_SvWorldTotalList;       // 世界总计列表
    public GameObject m_SvFriendsTodayList;     // 好友今日列表
    public GameObject m_SvFriendsTotalList;     // 好友总计列表

    /// <summary>
    /// Objects expected to hold a Text component. Each Show*ListScrollview call rewrites this text
    /// whenever that list's model info exists, even when the list is being hidden.
    /// </summary>
    public GameObject m_WorldTodaySelfRank;     // 世界今日自己排名文本
    public GameObject m_WorldTotalSelfRank;     // 世界总计自己排名文本
    public GameObject m_FriendsTodaySelfRank;   // 好友今日自己排名文本
    public GameObject m_FriendsTotalSelfRank;   // 好友总计自己排名文本

    /// <summary>
    /// Parent under which ShowLoading places the loading indicator.
    /// </summary>
    public GameObject m_goRightContent;         // 界面右侧内容

    /// <summary>
    /// Broadcasts which of the four lists was selected, on every tab update.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context { get; set; }

    /// <summary>
    /// Source of the four RankInfo sets. Each getter may return null before its data arrives, and
    /// every Show*ListScrollview checks for that.
    /// </summary>
    [Inject]
    public IRankModel m_rank_model { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    /// <summary>
    /// Cached by InitView and left null when the child is missing, so every SetActive on these is
    /// guarded.
    /// </summary>
    private GameObject m_TodayHighlight;        // 今日按钮选中
    private GameObject m_TodayTextNormal;       // 今日按钮正常
    private GameObject m_TodayTextHighlight;    // 今日按钮高亮

    private GameObject m_TotalHighlight;         // 总计按钮选中
    private GameObject m_TotalTextNormal;        // 总计文字未选中
    private GameObject m_TotalTextHighlight;     // 总计文字选中

    private GameObject m_WorldUnselected;       // 世界按钮未选中
    private GameObject m_WorldSelected;         // 世界按钮选中

    private GameObject m_FriendsUnselected;     // 好友按钮未选中
    private GameObject m_FriendsSelected;       // 好友按钮选中
    /// <summary>
    /// Filled in _initXmlText, and filled again lazily by the Show methods if still empty when
    /// first needed.
    /// </summary>
    string strNoTodayRecord = string.Empty;
    string strNoFriends = string.Empty;
    /// <summary>
    /// 0 means Today and 1 means Total. Any other value makes the dispatch and request branches do
    /// nothing.
    /// </summary>
    private int m_nTopTabIndex = 0;             // 顶部tab按钮的位置
    /// <summary>
    /// 0 means World and 1 means Friends, with the same out-of-range behaviour as the top index.
    /// </summary>
    private int m_nLeftTabIndex = 0;            // 左侧tab按钮的位置
    /// <summary>
    /// Each flag is set just before its list is requested, so that list is fetched at most once
    /// until OnEnter clears the flags.
    /// </summary>
    private bool m_bIsWorldTodayLoaded = false;
    private bool m_bIsWorldToTalLoaded = false;
    private bool m_bIsFriendsTodayLoaded = false;
    private bool m_bIsFriendsTotalLoaded = false;

    /// <summary>
    /// Set on press and pointer enter, cleared on pointer exit. On release they decide whether the
    /// press counts as a selection.
    /// </summary>
    private bool m_bIsTabBtnWorldActive = false;       // 按钮世界是否可点击
    private bool m_bIsTabBtnFriendsActive = false;     // 按钮好友是否可点击
    protected override void Start()
    {
        // InitView must run before the two setters, since they toggle the children it caches. Each
        // setter calls UpdeteTabSelectedState: the first marks World/Today loaded and requests it,
        // and the second only re-dispatches the event. OnEnter then clears the flags and requests
        // the current list again.
        base.Start();
        InitView();
        SetTopTabSelected(0);
        SetLeftTabSelected(0);
        _initXmlText();
        OnEnter();
    }
    void _initXmlText()
    {
        // The localized template receives Environment.NewLine as {0}, so a template "A{0}B"
        // becomes A, a line break, then B.
        strNoTodayRecord = string.Format(Language.Instance.getStringWithKey("Rank.NoTodayRecord"), System.Environment.NewLine);
        strNoFriends = Language.Instance.getStringWithKey("Rank.NoEnoughfriend");
    }
    //初始化视图
    private void InitView()
    {
        // Find searches only the named child path under the button. A missing child leaves the
        // cached field null.
        Transform tsfTemp = m_TabBtnToday.transform.Find("Image_Hightlight");
        if (tsfTemp)
            m_TodayHighlight = tsfTemp.gameObject;

        tsfTemp = m_TabBtnToday.transform.Find("Text_Normal");
        if (tsfTemp)
            m_TodayTextNormal = tsfTemp.gameObject;

        tsfTemp = m_TabBtnToday.transform.Find("Text_Highlight");
        if (tsfTemp)
            m_TodayTextHighlight = tsfTemp.gameObject;

        tsfTemp = m_TabBtnTotal.transform.Find("Image_Hightlight");
        if (tsfTemp)
            m_TotalHighlight = tsfTemp.gameObject;

        tsfTemp = m_TabBtnTotal.transform.Find("Text_Normal");
        if (tsfTemp)
            m_TotalTextNormal = tsfTemp.gameObject;

        tsfTemp = m_TabBtnTotal.transform.Find("Text_Highlight");
        if (tsfTemp)
            m_TotalTextHighlight = tsfTemp.gameObject;

        tsfTemp = m_LTabBtnWorld.transform.Find("Normol");
        if (tsfTemp)
            m_WorldUnselected = tsfTemp.gameObject;

        tsfTemp = m_LTabBtnWorld.transform.Find("Highlight");
        if (tsfTemp)
            m_WorldSelected = tsfTemp.gameObject;

        tsfTemp = m_LTabBtnFriends.transform.Find("Normol");
        if (tsfTemp)
            m_FriendsUnselected = tsfTemp.gameObject;

        tsfTemp = m_LTabBtnFriends.transform.Find("Highlight");
        if (tsfTemp)
            m_FriendsSelected = tsfTemp.gameObject;

        // Plain assignment replaces any handler already set on these listeners rather than adding
        // one.
        ClickListenerEvent.Get(m_LTabBtnWorld).onDown = OnWorldBtnDown;
        ClickListenerEvent.Get(m_LTabBtnWorld).onUp = OnWorldBtnUp;
        ClickListenerEvent.Get(m_LTabBtnWorld).onExit = OnWorldBtnExit;
        ClickListenerEvent.Get(m_LTabBtnWorld).onEnter = OnWorldBtnEnter;

        ClickListenerEvent.Get(m_LTabBtnFriends).onDown = OnFriendsBtnDown;
        ClickListenerEvent.Get(m_LTabBtnFriends).onUp = OnFriendsBtnUp;
        ClickListenerEvent.Get(m_LTabBtnFriends).onExit = OnFriendsBtnExit;
        ClickListenerEvent.Get(m_LTabBtnFriends).onEnter = OnFriendsBtnEnter;
    }

    //更新tab界面显示
    private void UpdeteTabSelectedState()
    {
        // All four lists are hidden first. Each of these calls also refreshes that list's
        // self-rank text from the model.
        ShowWorldTodayListScrollview(false);
        ShowWorldTotalListScrollview(false);
        ShowFriendsTodayListScrollview(false);
        ShowFriendsTotalListScrollview(false);
       
        if (m_nLeftTabIndex == 0 )
        {
            if (m_nTopTabIndex == 0)
            {
                // Dispatched before the loaded check, so the event fires on every selection,
                // including repeats of an already loaded list.
                g_dispatcher.Dispatch(RankEvent.EVENT_SELECT_RANK_TAB_WORLD_TODAY_LIST);

                if (m_bIsWorldTodayLoaded)
                {
                    return;
                }

                // The flag is set before the request, so selecting this tab again while waiting
                // does not send a second request. The loading overlay is shown only when a request
                // is actually sent.
                m_bIsWorldTodayLoaded = true;
                RankHttpService.Instance.RequestWorldTodayRankList();
                ShowLoading(true);
            }
            else if(m_nTopTabIndex == 1)
            {
                 // Example: selecting World/Today, then Total, then Today again requests today and
                 // total once each. The third selection only dispatches the event.
                 g_dispatcher.Dispatch(RankEvent.EVENT_SELECT_RANK_TAB_WORLD_TOTAL_LIST);
                 if (m_bIsWorldToTalLoaded)
                 {
                     return;
                 }

                 m_bIsWorldToTalLoaded = true;

                 RankHttpService.Instance.RequestWorldTotalRankList();
                 ShowLoading(true);
            }
        }
        else if (m_nLeftTabIndex == 1)
        {
            // The Friends branch repeats the World pattern with its own two flags and requests.
            if (m_nTopTabIndex == 0)
            {
                g_dispatcher.Dispatch(RankEvent.EVENT_SELECT_RANK_TAB_FRIENDS_TODAY_LIST);
                if (m_bIsFriendsTodayLoaded)
                {
                    return;
                }

                m_bIsFriendsTodayLoaded = true;

                RankHttpService.Instance.RequestFriendsTodayRankList();
                ShowLoading(true);
            }
            else if (m_nTopTabIndex == 1)
            {
                g_dispatcher.Dispatch(RankEvent.EVENT_SELECT_RANK_TAB_FRIENDS_TOTAL_LIST);
                if (m_bIsFriendsTotalLoaded)
                {
                    return;
                }

                m_bIsFriendsTotalLoaded = true;

                RankHttpService.Instance.RequestFriendsTotalRankList();
                ShowLoading(true);
            }
        }
        
    }

    public override void OnEnter()
    {
        // Clearing every flag makes the next visit to each list refetch it. The checks below
        // therefore always fall through to a request for the current tab pair.
        m_bIsWorldTodayLoaded = false;
        m_bIsWorldToTalLoaded = false;
        m_bIsFriendsTodayLoaded = false;
        m_bIsFriendsTotalLoaded = false;

        // Unlike a tab change, entering dispatches no selection event and only hides the
        // no-friends note and the world-today list.
        ShowNoFriendsRoot(false);
        ShowWorldTodayListScrollview(false);
        ShowLoading(true);

        if (m_nLeftTabIndex == 0)
        {
            if (m_nTopTabIndex == 0)
            {   
                // The flags were just cleared, so this returns only if the clearing above is
                // removed.
                if (m_bIsWorldTodayLoaded)
                {
                    return;
                }

                m_bIsWorldTodayLoaded = true;
                RankHttpService.Instance.RequestWorldTodayRankList();
            }
            else if (m_nTopTabIndex == 1)
            {
                if (m_bIsWorldToTalLoaded)
                {
                    return;
                }

                m_bIsWorldToTalLoaded = true;
                RankHttpService.Instance.RequestWorldTotalRankList();
            }
        }
        else if (m_nLeftTabIndex == 1)
        {
            if (m_nTopTabIndex == 0)
            {
                if (m_bIsFriendsTodayLoaded)
                {
                    return;
                }

                m_bIsFriendsTodayLoaded = true;

                RankHttpService.Instance.RequestFriendsTodayRankList();
            }
            else if (m_nTopTabIndex == 1)
            {
                if (m_bIsFriendsTotalLoaded)
                {
                    return;
                }

                m_bIsFriendsTotalLoaded = true;

                RankHttpService.Instance.RequestFriendsTotalRankList();
            }
        }
    }

    /// <summary>
    /// True places the loading indicator under the right-hand content, and false removes it.
    /// </summary>
    public void ShowLoading(bool bShow)
    {
        if (bShow)
            ShowDataLoading(m_goRightContent.transform, false);
        else
            HideDataLoading();
    }

    #region 事件

    //顶部按钮 今日按钮按下
    public void ClickTodayBtn(GameObject go)
    {
        // The index is not compared with the current one, so clicking the active top tab still
        // re-runs the update and re-dispatches its event.
        SetTopTabSelected(0);
    }

    //顶部按钮 总计按钮按下
    public void ClickTotalBtn(GameObject go)
    {
        SetTopTabSelected(1);
    }

    //左侧按钮 世界按钮点击
    public void OnWorldBtnClick(GameObject go)
    {
        // Returning when World is already active means a repeat click dispatches nothing, unlike
        // the top tabs.
        if (m_nLeftTabIndex == 0)
        {
            return;
        }
        //world东西变亮
        SetLeftTabSelected(0);
    }

    //左侧按钮 世界按钮按下
    public void OnWorldBtnDown(GameObject go)
    {
        // Shows the selected look immediately as press feedback. The selection itself is committed
        // only on release.
        m_bIsTabBtnWorldActive = true;
        if (m_WorldUnselected)
        {
            m_WorldUnselected.SetActive(false);
        }
        if (m_WorldSelected)
        {
            m_WorldSelected.SetActive(true);
        }
    }

    public void OnWorldBtnUp(GameObject go)
    {
        // Ignored when World is already active, since its look is already selected.
        if (m_nLeftTabIndex == 0)
        {
            return;
        }
        //world东西变亮
        if (m_bIsTabBtnWorldActive )
        {
            SetLeftTabSelected(0);
        }
        else
        {
            if (m_WorldUnselected)
            {
                m_WorldUnselected.SetActive(true);
            }
            if (m_WorldSelected)
            {
                m_WorldSelected.SetActive(false);
            }
        }
    }

    public void OnWorldBtnEnter(GameObject go)
    {
        // Re-entering while still pressed lets a release count again.
        m_bIsTabBtnWorldActive = true;
    }

    public void OnWorldBtnExit(GameObject go)
    {
        m_bIsTabBtnWorldActive = false;
    }

    //左侧按钮 好友按钮按下
    public void OnFriendsBtnDown(GameObject go)
    {
        // Mirrors the World press handler for the Friends button.
        m_bIsTabBtnFriendsActive = true;
        if (m_FriendsUnselected)
        {
            m_FriendsUnselected.SetActive(false);
        }
        if (m_FriendsSelected)
        {
            m_FriendsSelected.SetActive(true);
        }
    }

    public void OnFriendsBtnUp(GameObject go)
    {
        // Mirrors OnWorldBtnUp: a release over the button selects Friends, and a release elsewhere
        // reverts the look.
        if (m_nLeftTabIndex == 1)
        {
            return;
        }
        //friends东西变亮
        if (m_bIsTabBtnFriendsActive)
        {
            SetLeftTabSelected(1);
        }
        else
        {
            if (m_FriendsUnselected)
            {
                m_FriendsUnselected.SetActive(true);
            }
            if (m_FriendsSelected)
            {
                m_FriendsSelected.SetActive(false);
            }
        }
    }

    public void OnFriendsBtnEnter(GameObject go)
    {
        m_bIsTabBtnFriendsActive = true;
    }

    public void OnFriendsBtnExit(GameObject go)
    {
        m_bIsTabBtnFriendsActive = false;
    }
#endregion

    //更新顶层Tab栏按钮
    private void SetTopTabSelected(int nIndex)
    {
        // The index is stored first because UpdeteTabSelectedState reads it. An index other than 0
        // or 1 leaves the highlights unchanged but still hides all lists and dispatches nothing.
        m_nTopTabIndex = nIndex;
        if (m_nTopTabIndex == 0)
        {
            SetTopTabSelectedToday();
        }
        else if(m_nTopTabIndex == 1)
        {
            SetTopTabSelectedTotal();
        }
        UpdeteTabSelectedState();
    }

    private void SetTopTabUnselected()
    {
        // Resets both top buttons to their normal look. The Selected helpers call this first, so
        // only the chosen button ends up highlighted.
        if (m_TodayHighlight)
        {
            m_TodayHighlight.SetActive(false);
        }
        if (m_TodayTextHighlight)
        {
            m_TodayTextHighlight.SetActive(false);
        }
        if (m_TodayTextNormal)
        {
            m_TodayTextNormal.SetActive(true);
        }

        if (m_TotalHighlight)
        {
            m_TotalHighlight.SetActive(false);
        }
        if (m_TotalTextHighlight)
        {
            m_TotalTextHighlight.SetActive(false);
        }
        if (m_TotalTextNormal)
        {
            m_TotalTextNormal.SetActive(true);
        }

    }

    private void SetTopTabSelectedToday()
    {
        SetTopTabUnselected();

        if (m_TodayHighlight)
        {
            m_TodayHighlight.SetActive(true);
        }
        if (m_TodayTextHighlight)
        {
            m_TodayTextHighlight.SetActive(true);
        }
        if (m_TodayTextNormal)
        {
            m_TodayTextNormal.SetActive(false);
        }
    }

    private void SetTopTabSelectedTotal()
    {
        SetTopTabUnselected();

        if (m_TotalHighlight)
        {
            m_TotalHighlight.SetActive(true);
        }
        if (m_TotalTextHighlight)
        {
            m_TotalTextHighlight.SetActive(true);
        }
        if (m_TotalTextNormal)
        {
            m_TotalTextNormal.SetActive(false);
        }
    }

    //更新左侧tab栏按钮
    private void SetLeftTabSelected(int nIndex)
    {
        // Same sequence as the top tabs: store the index, update the look, then refresh the lists.
        m_nLeftTabIndex = nIndex;
        if (m_nLeftTabIndex == 0)
        {
            SetLeftTabSelectedWorld();
        }
        else if (m_nLeftTabIndex == 1)
        {
            SetLeftTabSelectedFriends();
        }
        UpdeteTabSelectedState();
    }

    private void SetLeftTabUnselected()
    {
        // Puts both left buttons back to their unselected look before one is highlighted.
        if (m_WorldUnselected)
        {
            m_WorldUnselected.SetActive(true);
        }

        if (m_WorldSelected)
        {
            m_WorldSelected.SetActive(false);
        }

        if (m_FriendsUnselected)
        {
            m_FriendsUnselected.SetActive(true);
        }

        if (m_FriendsSelected)
        {
            m_FriendsSelected.SetActive(false);
        }
    }

    private void SetLeftTabSelectedWorld()
    {
        SetLeftTabUnselected();

        if (m_WorldUnselected)
        {
            m_WorldUnselected.SetActive(false);
        }

        if (m_WorldSelected)
        {
            m_WorldSelected.SetActive(true);
        }
    }

    private void SetLeftTabSelectedFriends()
    {
        SetLeftTabUnselected();

        if (m_FriendsUnselected)
        {
            m_FriendsUnselected.SetActive(false);
        }

        if (m_FriendsSelected)
        {
            m_FriendsSelected.SetActive(true);
        }
    }

    /// <summary>
    /// 没有今日记录文本底开关
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowNoTodayRecord(bool isShow)
    {
        // Does nothing if either the note object or its Text is unassigned.
        if (null == m_goNoTodayRecord || null == m_textNoTodayRecord)
            return;

        m_goNoTodayRecord.SetActive(isShow);
        if (isShow)
        {
            // Covers a call made before _initXmlText has filled the string. Hiding leaves the text
            // as it was.
            if (string.IsNullOrEmpty(strNoTodayRecord))
            {
                strNoTodayRecord = string.Format(Language.Instance.getStringWithKey("Rank.NoTodayRecord"), System.Environment.NewLine);
            }
            m_textNoTodayRecord.text = strNoTodayRecord;
        }
    }

    /// <summary>
    /// 无朋友文本开关
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowNoFriendsRoot(bool isShow)
    {
        // Does nothing if either object is unassigned. When shown, the text comes from the lazily
        // loaded localized string.
        if (null == m_RootNoFriends || null == m_textNoFriends)
            return;

        m_RootNoFriends.SetActive(isShow);

        if (isShow)
        {
            if (string.IsNullOrEmpty(strNoFriends))
            {
                strNoFriends = Language.Instance.getStringWithKey("Rank.NoEnoughfriend");
            }
            m_textNoFriends.text = strNoFriends;
        }
    }

    /// <summary>
    /// 是否显示世界今日信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowWorldTodayListScrollview(bool isShow)
    {
        // Fetched once here. The self-rank text below is written whenever this info exists,
        // regardless of isShow.
        RankInfo rankinfo = m_rank_model.GetWorldTodayInfo();
        if (m_WorldTodaySelfRank &&rankinfo!=null)
        {
            // The no-record note appears only when the list is being shown and has no entries. Any
            // other call hides it.
            ShowNoTodayRecord(rankinfo.baseList.Count == 0 && isShow );

            Text textCom = m_WorldTodaySelfRank.GetComponent<Text>();
            if (null != textCom)
            {
                // The rank value "20+" selects the out-of-rank sentence. Any other value is placed
                // into the in-rank template.
                if (rankinfo.m_cSelfRank == "20+")
                {
                    textCom.text = Language.Instance.getStringWithKey("Rank.SelfOutRankText");
                }
                else
                {
                    string strTextInfo = Language.Instance.getStringWithKey("Rank.SelfInRankText");
                    // The template's {0} is wrapped in a rich-text color tag before formatting.
                    // For example, template "Rank {0}" with rank "7" becomes "Rank
                    // <color=…>7</color>".
                    strTextInfo = strTextInfo.Replace("{0}", "<color=#fde859>{0}</color>");
                    textCom.text = string.Format(strTextInfo, m_rank_model.GetWorldTodayInfo().m_cSelfRank);
                }
            }
        }

        if (m_SvWorldTodayList && m_rank_model.GetWorldTodayInfo()!=null)
        {
            // Shown only when requested and non-empty, so an empty result shows the no-record note
            // instead of an empty list.
            m_SvWorldTodayList.SetActive(isShow && rankinfo.baseList.Count > 0);
            ListScrollRect listScrollRect = m_SvWorldTodayList.transform.GetComponent<ListScrollRect>();
            RankWorldTodayItemFiller contentFiller = m_SvWorldTodayList.GetComponent<RankWorldTodayItemFiller>();

            if (null != listScrollRect && null != contentFiller)
            {
                // The scroll rect and filler follow isShow together. RefreshContent runs only when
                // enabled, so hidden lists are not rebuilt.
                listScrollRect.enabled = isShow;
                contentFiller.enabled = isShow;

                if (listScrollRect.enabled)
                {
                    listScrollRect.RefreshContent();
                }
            }
        }
    }

    /// <summary>
    /// 是否显示世界总计信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowWorldTotalListScrollview(bool isShow)
    {
        // Same self-rank logic as the world-today list, but this list has no empty-list note.
        if (m_WorldTotalSelfRank && m_rank_model.GetWorldTotalInfo() != null)
        {
            Text textCom = m_WorldTotalSelfRank.GetComponent<Text>();
            if (null != textCom)
            {
                if (m_rank_model.GetWorldTotalInfo().m_cSelfRank == "20+")
                {
                    textCom.text = Language.Instance.getStringWithKey("Rank.SelfOutRankText");
                }
                else
                {
                    string strTextInfo = Language.Instance.getStringWithKey("Rank.SelfInRankText");
                    strTextInfo = strTextInfo.Replace("{0}", "<color=#fde859>{0}</color>");
                    textCom.text = string.Format(strTextInfo, m_rank_model.GetWorldTotalInfo().m_cSelfRank);
                }
            }
        }

        if (m_SvWorldTotalList && m_rank_model.GetWorldTotalInfo() != null)
        {
            // Visibility follows isShow alone, so an empty total list is still shown.
            m_SvWorldTotalList.SetActive(isShow);
            ListScrollRect listScrollRect = m_SvWorldTotalList.transform.GetComponent<ListScrollRect>();
            RankWorldTotalItemFiller contentFiller = m_SvWorldTotalList.GetComponent<RankWorldTotalItemFiller>();

            if (null != listScrollRect && null != contentFiller)
            {
                listScrollRect.enabled = isShow;
                contentFiller.enabled = isShow;

                if (listScrollRect.enabled)
                {
                    listScrollRect.RefreshContent();
                }
            }
        }
    }
	
	/// <summary>
    /// 是否显示好友今日信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowFriendsTodayListScrollview(bool isShow)
    {
		// Friends-today version of the same self-rank and list toggling, reading
		// GetFriendsTodayInfo.
		if (m_FriendsTodaySelfRank && m_rank_model.GetFriendsTodayInfo() != null)
		{
			Text textCom = m_FriendsTodaySelfRank.GetComponent<Text>();
			if (null != textCom)
			{
				if (m_rank_model.GetFriendsTodayInfo().m_cSelfRank == "20+")
				{
					textCom.text = Language.Instance.getStringWithKey("Rank.SelfOutRankText");
				}
                else
                {
                    string strTextInfo = Language.Instance.getStringWithKey("Rank.SelfInRankText");
                    strTextInfo = strTextInfo.Replace("{0}", "<color=#fde859>{0}</color>");
                    textCom.text = string.Format(strTextInfo, m_rank_model.GetFriendsTodayInfo().m_cSelfRank);
                }
			}
		}
		
        if (m_SvFriendsTodayList && m_rank_model.GetFriendsTodayInfo()!=null)
        {
            m_SvFriendsTodayList.SetActive(isShow);
            ListScrollRect listScrollRect = m_SvFriendsTodayList.transform.GetComponent<ListScrollRect>();
            RankFriendsTodayItemFiller contentFiller = m_SvFriendsTodayList.GetComponent<RankFriendsTodayItemFiller>();

            if (null != listScrollRect && null != contentFiller)
            {
                listScrollRect.enabled = isShow;
                contentFiller.enabled = isShow;

                if (listScrollRect.enabled)
                {
                    listScrollRect.RefreshContent();
                }
            }
        }
    }
	
	/// <summary>
    /// 是否显示好友总计信息
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowFriendsTotalListScrollview(bool isShow)
    {
		// Friends-total version, reading GetFriendsTotalInfo. Its list visibility also ignores
		// entry count.
		if (m_FriendsTotalSelfRank && m_rank_model.GetFriendsTotalInfo() != null)
		{
			Text textCom = m_FriendsTotalSelfRank.GetComponent<Text>();
			if (null != textCom)
			{
				if (m_rank_model.GetFriendsTotalInfo().m_cSelfRank == "20+")
				{
					textCom.text = Language.Instance.getStringWithKey("Rank.SelfOutRankText");
				}
                else
                {
                    string strTextInfo = Language.Instance.getStringWithKey("Rank.SelfInRankText");
                    strTextInfo = strTextInfo.Replace("{0}", "<color=#fde859>{0}</color>");
                    textCom.text = string.Format(strTextInfo, m_rank_model.GetFriendsTotalInfo().m_cSelfRank);
                }
			}
		}
        
        if (m_SvFriendsTotalList && m_rank_model.GetFriendsTotalInfo() != null)
        {
            m_SvFriendsTotalList.SetActive(isShow);
            ListScrollRect listScrollRect = m_SvFriendsTotalList.transform.GetComponent<ListScrollRect>();
            RankFriendsTotalItemFiller contentFiller = m_SvFriendsTotalList.GetComponent<RankFriendsTotalItemFiller>();

            if (null != listScrollRect && null != contentFiller)
            {
                listScrollRect.enabled = isShow;
                contentFiller.enabled = isShow;

                if (listScrollRect.enabled)
                {
                    listScrollRect.RefreshContent();
                }
            }
        }
    }
    
    public void CloseRankPanel()
    {
        // The loading overlay is hidden before the view is returned to the pool manager, then the
        // close animation plays.
        ShowLoading(false);
        m_manager.CloseView(PoolViewType.Rank_View);
        PlayCloseAnim();
    }
}
