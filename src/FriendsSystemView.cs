using Obdavel.Lobby;
using ObdaVel.Lobby;
using ObdaVel.Pattern;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友系统界面: a friends tab and a messages tab, each a list with its "none" text. Opening the
/// screen asks for the first page of friends; the first switch to the messages tab asks for the
/// first page of messages. FriendsSystemMeditor shows the lists when the replies arrive.
/// </summary>
public class FriendsSystemView : ObdavelEventView
{
    public GameObject m_TabBtnFriends;          // 好友页签
    public GameObject m_TabBtnMsg;              // 消息页签
    public GameObject m_BtnClose;               // 关闭界面
    public GameObject m_BtnDelete;              // 删除模式: 每行显示删除按钮

    public GameObject m_SvFriendsList;          // 好友列表 (ListScrollRect + FriendsListFiller)
    public GameObject m_SvMsgList;              // 消息列表 (ListScrollRect + FriendsMsgItemFiller)
    public GameObject m_goNoFriends;            // 没有好友
    public GameObject m_goNoMsg;                // 没有消息
    public GameObject m_goMsgRedPoint;          // 消息页签小红点
    public GameObject m_goRightContent;         // 界面右侧内容

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IFriendsListDataModel m_friend_model { get; set; }

    [Inject]
    public IFriendMsgModel m_friend_msg_model { get; set; }

    private const string RequestTimerKey = "FriendRequestDataCountDown";
    private const int RequestTimeoutSeconds = 10;   // the loading indicator waits this long for a reply

    private int m_nTabIndex = 0;                // 0 好友, 1 消息
    private bool m_bIsMsgLoaded = false;

    protected override void Start()
    {
        base.Start();
        _AddClick(m_TabBtnFriends, delegate { _SelectTab(0); });
        _AddClick(m_TabBtnMsg, delegate { _SelectTab(1); });
        _AddClick(m_BtnClose, CloseFriendsPanel);
        _AddClick(m_BtnDelete, _ToggleDeleteState);
        OnEnter();
    }

    /// <summary>
    /// Each time the screen opens both lists are fetched again and the friends tab is shown.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        m_bIsMsgLoaded = false;
        ShowdListScrollRect(false);
        ShowNoFriends(false);
        ShowdMsgListScrollRect(false);
        ShowNoMsg(false);
        RefreshTabRedPoint();

        _RequestData(0);
        _SelectTab(0);
    }

    private void _AddClick(GameObject go, UnityEngine.Events.UnityAction action)
    {
        if (null == go)
            return;
        Button btn = go.GetComponent<Button>();
        if (null != btn)
        {
            btn.onClick.AddListener(action);
        }
    }

    private void _SelectTab(int nIndex)
    {
        m_nTabIndex = nIndex;
        SetActive(m_SvFriendsList, false);
        SetActive(m_goNoFriends, false);
        SetActive(m_SvMsgList, false);
        SetActive(m_goNoMsg, false);

        if (0 == m_nTabIndex)
        {
            // While the first page is still on its way, the reply shows the list.
            if (!TimerManager.Instance._isAlreadyRegister(RequestTimerKey))
            {
                bool bHasFriends = m_friend_model.GetFriendsCount() > 0;
                ShowdListScrollRect(bHasFriends);
                ShowNoFriends(!bHasFriends);
            }
            return;
        }

        // Reading the messages clears their red point.
        m_friend_msg_model.ClearNewMsg();
        RefreshTabRedPoint();
        if (!m_bIsMsgLoaded)
        {
            m_bIsMsgLoaded = true;
            _RequestData(1);
            return;
        }
        bool bShow = m_friend_msg_model.GetFriendMessagesCount() > 0;
        ShowdMsgListScrollRect(bShow);
        ShowNoMsg(!bShow);
    }

    /// <summary>
    /// Asks for the first page of friends (0) or friend messages (1) and shows the loading
    /// indicator until the reply arrives or the timeout ends.
    /// </summary>
    private void _RequestData(int nTab)
    {
        ShowLoading(true);
        if (0 == nTab)
        {
            TimerManager.Instance.Register(RequestTimerKey, RequestTimeoutSeconds, 1.0f, null, _OnRequestTimeout);
            Singleton<FriendsSystemHttpService>.Instance.RequestFriendList(0);
        }
        else
        {
            Singleton<FriendsSystemHttpService>.Instance.RequestMessageDatas(3, 0);
        }
    }

    /// <summary>
    /// Delete mode of the selected tab's list: its rows are rebuilt with or without their delete button.
    /// </summary>
    private void _ToggleDeleteState()
    {
        if (0 == m_nTabIndex)
        {
            m_friend_model.SetDeleteState(!m_friend_model.GetDeleteState());
            _RefreshList(m_SvFriendsList);
            return;
        }
        m_friend_msg_model.SetDeleteState(!m_friend_msg_model.GetDeleteState());
        _RefreshList(m_SvMsgList);
    }

    private void _OnRequestTimeout()
    {
        ShowLoading(false);
    }

    private static void SetActive(GameObject go, bool bShow)
    {
        if (null != go)
        {
            go.SetActive(bShow);
        }
    }

    private static void _RefreshList(GameObject goList)
    {
        if (null == goList || !goList.activeSelf)
            return;
        ListScrollRect list = goList.GetComponent<ListScrollRect>();
        if (null != list)
        {
            list.RefreshContent();
        }
    }

    public void ShowLoading(bool bShow)
    {
        if (bShow)
            ShowDataLoading(null != m_goRightContent ? m_goRightContent.transform : transform, false);
        else
            HideDataLoading();
    }

    public void CloseFriendsPanel()
    {
        // The indicator is removed before the view goes back to the pool.
        ShowLoading(false);
        TimerManager.Instance.UnRegister(RequestTimerKey);
        m_manager.CloseView(PoolViewType.Friend_View);
        PlayCloseAnim();
    }

    public void RefreshTabRedPoint()
    {
        SetActive(m_goMsgRedPoint, m_friend_msg_model.GetFriendNewMsg() > 0);
    }

    /// <summary>
    /// A friend was added from a message: the message rows hear it, and the row that asked deletes its message.
    /// </summary>
    public void RefreshAfterAddFriend()
    {
        if (null != m_SvMsgList)
            foreach (FriendMsgItem item in m_SvMsgList.GetComponentsInChildren<FriendMsgItem>(true))
                item.AddFriendSuccessCallBack();
    }

    public void UpdateAfterDelFriendMsg(string msgId)
    {
        if (1 != m_nTabIndex)
            return;
        bool bShow = m_friend_msg_model.GetFriendMessagesCount() > 0;
        ShowdMsgListScrollRect(bShow);
        ShowNoMsg(!bShow);
    }

    public void UpdateAfterDelFriend(ulong friendId)
    {
        if (0 != m_nTabIndex)
            return;
        bool bShow = m_friend_model.GetFriendsCount() > 0;
        ShowdListScrollRect(bShow);
        ShowNoFriends(!bShow);
    }

    /// <summary>
    /// Shows the friend list, rebuilt from the model; only while the friends tab is selected.
    /// </summary>
    public void ShowdListScrollRect(bool bShow)
    {
        SetActive(m_SvFriendsList, bShow && 0 == m_nTabIndex);
        _RefreshList(m_SvFriendsList);
    }

    public void ShowNoFriends(bool bShow)
    {
        SetActive(m_goNoFriends, bShow && 0 == m_nTabIndex);
    }

    /// <summary>
    /// Shows the message list, rebuilt from the model; only while the messages tab is selected.
    /// </summary>
    public void ShowdMsgListScrollRect(bool bShow)
    {
        SetActive(m_SvMsgList, bShow && 1 == m_nTabIndex);
        _RefreshList(m_SvMsgList);
    }

    public void ShowNoMsg(bool bShow)
    {
        SetActive(m_goNoMsg, bShow && 1 == m_nTabIndex);
    }
}
