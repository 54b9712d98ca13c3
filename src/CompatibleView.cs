/*
 * Drives the client through a scripted, timer-paced tour of its screens without user input: a
 * guest login, the registration reward, a fixed series of lobby dialogs, a quick-play match, then
 * seat inspection and a later return at the table. Each step registers a named countdown with
 * TimerManager whose end callback runs the next step. Each finish method unregisters its own name
 * after starting the next step, so the tour advances one step at a time. Steps check ISceneStatus
 * first: when the scene is not the expected one, the open method returns without registering a
 * timer, which ends the chain. Views are found with FindObjectOfType and are mostly opened or
 * closed through the injected dialog pool manager.
 */
using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel;
using DG.Tweening;

using Gaple.Table;

using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using System.Collections;
using System.Collections.Generic;
using ObdaVel.Lobby;
using ObdaVel.Login;

using DG.Tweening;
using ObdaVel.Personal;


public class CompatibleView : EventView
{
    private int timerIndex = 0;
    /// <summary>
    /// Counts login end callbacks since the last CompatibleAuto; finishLogin stops retrying once it
    /// exceeds 3.
    /// </summary>
    private int loginCount = 0;
    private List<string> timerList = new List<string>();
    private Dictionary<string, PoolViewType> timerDic = new Dictionary<string, PoolViewType>();

    /// <summary>
    /// Opens and closes pooled dialogs by PoolViewType; most open and close steps in the tour go
    /// through it rather than through the found view objects.
    /// </summary>
    [Inject]
    public IDialogPoolManager dialogManager { get; set; }
    /// <summary>
    /// Scene gate: lobby steps require SCENE_LOBBY and table steps require SCENE_TABLE.
    /// </summary>
    [Inject]
    public ISceneStatus _gSceneStatus { get; set; }

    /// <summary>
    /// The context-wide dispatcher, so the event sent from finishReturn reaches listeners outside
    /// this view's own dispatcher.
    /// </summary>
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    protected override void Start()
    {
        base.Start();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Entry point for login. Resets the counters so a new run gets the full set of retries. If the
    /// login panel is already present, the guest button is pressed at once; otherwise StartLogin
    /// polls for it.
    /// </summary>
    public void CompatibleAuto()
    {
        timerIndex = 0;
        loginCount = 0;

        LoginPanelView loginView = GameObject.FindObjectOfType<LoginPanelView>();
        if (loginView != null)
        {
            loginView.OnClickGuest();
        }
        else
        {
            StartLogin();
        }


    }

    /// <summary>
    /// Starts the lobby part: after the 2-count "WaitLobby" countdown ends, WaitLobbyFinish runs,
    /// so the lobby checks happen after a delay rather than at once.
    /// </summary>
    public void EnterLobby()
    {
        TimerManager.Instance.Register("WaitLobby", 2, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(WaitLobbyFinish));
    }

    /// <summary>
    /// Coroutine that presses the claim button on the registration reward view 3 seconds after it
    /// starts, if that view exists by then.
    /// </summary>
    IEnumerator ClickGetRegistAward()
    {
        yield return Yielders.GetWaitForSeconds(3f);

        RegistAwardView raView = GameObject.FindObjectOfType<RegistAwardView>();
        if (raView != null)
        {
            raView.ClickGetRegistAward();
        }
    }


    /// <summary>
    /// Sets the stored chip total to 10000 by reading the global user info, changing that one field
    /// and writing it back, so the other fields keep their values.
    /// </summary>
    void setTotalChips()
    {
        var globalUserInfo = GlobalUserBaseInfo.GetInstance().GetUserInfo();
        globalUserInfo.userTotalChips = 10000;
        GlobalUserBaseInfo.GetInstance().SetUserInfo(globalUserInfo);
    }

    /// <summary>
    /// Registers the 5-count "login" countdown, and finishLogin runs when it ends. A retry calls
    /// this again with the same timer name.
    /// </summary>
    public void StartLogin()
    {
        TimerManager.Instance.Register("login", 5, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishLogin));
    }

    /// <summary>
    /// Retry loop for the guest login. Each end increments loginCount, and while the panel is still
    /// missing a new countdown is started. Trace: counts 1, 2 and 3 each restart the wait and count
    /// 4 returns, so at most four login countdowns run per CompatibleAuto. A found panel also ends
    /// the loop.
    /// </summary>
    void finishLogin()
    {
        loginCount++;
        LoginPanelView loginView = GameObject.FindObjectOfType<LoginPanelView>();
        if (loginView != null)
        {
            loginView.OnClickGuest();
        }
        else
        {
            if (loginCount > 3)
            {
                return;
            }
            StartLogin();
        }
    }

    /// <summary>
    /// First lobby step, skipped outside the lobby. If the registration reward view is absent, it
    /// is opened through the pool. If it is present, its claim button is pressed and the panel is
    /// closed one second later. Either way, the 5-count RewardAnimation countdown leads to
    /// rewardAnimationFinish.
    /// </summary>
    public void WaitLobbyFinish()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        RegistAwardView raView = GameObject.FindObjectOfType<RegistAwardView>();
        if (raView == null)
        {
            dialogManager.OpenView(PoolViewType.RegisterAward_View);
        }
        else
        {
            raView.ClickGetRegistAward();
            StartCoroutine(WaitForCloseRegistAward(raView));
        }

        TimerManager.Instance.Register("RewardAnimation", 5, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(rewardAnimationFinish));
    }

    /// <summary>
    /// Waits 1 second after the claim click before closing, so the close follows the claim instead
    /// of running in the same frame.
    /// </summary>
    IEnumerator WaitForCloseRegistAward(RegistAwardView raView)
    {
        yield return Yielders.GetWaitForSeconds(1f);
        raView.CloseRegistAwardPanel();
    }

    /// <summary>
    /// Sets chips to 10000, confirms any open common reward popup, closes the registration reward
    /// dialog if it is still up, then starts the personal view step. Its own timer is unregistered
    /// last, after the next step has registered its own, differently named one.
    /// </summary>
    public void rewardAnimationFinish()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        setTotalChips();
        CommonReward com = GameObject.FindObjectOfType<CommonReward>();
        if (com != null)
        {
            com.OnConfirmBtnCallback();
        }

        RegistAwardView rv = GameObject.FindObjectOfType<RegistAwardView>();
        if (rv != null)
        {
            dialogManager.CloseView(PoolViewType.RegisterAward_View);
        }
        openPersonalView();
        TimerManager.Instance.UnRegister("RewardAnimation");
    }

    /// <summary>
    /// Pattern shared by the lobby dialog steps below. Each returns outside the lobby and opens the
    /// pooled view only if no instance is found, so a view already open is not opened twice. It
    /// then registers a 10-count countdown named after the view; its end callback closes the view
    /// and starts the next step. Order: Personal, LoginAward, Store, Activity, Friend, Message,
    /// RoomList, then Play Now.
    /// </summary>
    public void openPersonalView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        UserInfoView userInfoView = GameObject.FindObjectOfType<UserInfoView>();
        if (userInfoView == null)
        {
            dialogManager.OpenView(PoolViewType.Personal_View);
        }

        TimerManager.Instance.Register("Personal_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishPersonalView));
    }
    /// <summary>
    /// Closes the personal view only when an instance is found, then moves on to the login award
    /// step.
    /// </summary>
    void finishPersonalView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        UserInfoView userInfoView = GameObject.FindObjectOfType<UserInfoView>();
        if (userInfoView != null)
        {
            dialogManager.CloseView(PoolViewType.Personal_View);
        }
        openLoginAwardView();
        TimerManager.Instance.UnRegister("Personal_View");
    }

    public void openLoginAwardView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        LoginAwardView loginAwardView = GameObject.FindObjectOfType<LoginAwardView>();
        if (loginAwardView == null)
        {
            dialogManager.OpenView(PoolViewType.LoginAward_View);
        }

        TimerManager.Instance.Register("LoginAward_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishLoginAwardView));
    }
    /// <summary>
    /// Has no scene check of its own. openStoreView, called next, returns outside the lobby, which
    /// ends the chain there; the later finish methods rely on their open methods in the same way.
    /// </summary>
    void finishLoginAwardView()
    {
        LoginAwardView loginAwardView = GameObject.FindObjectOfType<LoginAwardView>();
        if (loginAwardView != null)
        {
            dialogManager.CloseView(PoolViewType.LoginAward_View);
        }
        openStoreView();
        TimerManager.Instance.UnRegister("LoginAward_View");
    }

    public void openStoreView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        StoreView sv = GameObject.FindObjectOfType<StoreView>();
        if (sv == null)
        {
            dialogManager.OpenView(PoolViewType.Store_View);
        }

        TimerManager.Instance.Register("Store_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishStoreView));
    }

    void finishStoreView()
    {
        StoreView sv = GameObject.FindObjectOfType<StoreView>();
        if (sv != null)
        {
            dialogManager.CloseView(PoolViewType.Store_View);
        }
        openActivityView();
        TimerManager.Instance.UnRegister("Store_View");
    }

    public void openActivityView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        ActivityCenterView av = GameObject.FindObjectOfType<ActivityCenterView>();
        if (av == null)
        {
            dialogManager.OpenView(PoolViewType.Activity_View);
        }

        TimerManager.Instance.Register("Activity_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishActivityView));
    }

    void finishActivityView()
    {
        ActivityCenterView av = GameObject.FindObjectOfType<ActivityCenterView>();
        if (av != null)
        {
            dialogManager.CloseView(PoolViewType.Activity_View);
        }
        openFriendView();
        TimerManager.Instance.UnRegister("Activity_View");
    }

    public void openFriendView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        FriendsSystemView fsv = GameObject.FindObjectOfType<FriendsSystemView>();
        if (fsv == null)
        {
            dialogManager.OpenView(PoolViewType.Friend_View);
        }

        TimerManager.Instance.Register("Friend_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishFriendView));
    }

    void finishFriendView()
    {
        FriendsSystemView fsv = GameObject.FindObjectOfType<FriendsSystemView>();
        if (fsv != null)
        {
            dialogManager.CloseView(PoolViewType.Friend_View);
        }
        openMessageView();
        TimerManager.Instance.UnRegister("Friend_View");
    }

    public void openMessageView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        MessageCenterView mcv = GameObject.FindObjectOfType<MessageCenterView>();
        if (mcv == null)
        {
            dialogManager.OpenView(PoolViewType.Message_View);
        }

        TimerManager.Instance.Register("Message_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishMessageView));
    }

    void finishMessageView()
    {
        MessageCenterView mcv = GameObject.FindObjectOfType<MessageCenterView>();
        if (mcv != null)
        {
            dialogManager.CloseView(PoolViewType.Message_View);
        }
        openRoomListView();
        TimerManager.Instance.UnRegister("Message_View");
    }

    public void openRoomListView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        RoomListView roomListView = GameObject.FindObjectOfType<RoomListView>();
        if (roomListView == null)
        {
            dialogManager.OpenView(PoolViewType.RoomList_View);
        }

        TimerManager.Instance.Register("RoomList_View", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishRoomListView));
    }

    /// <summary>
    /// Last lobby dialog: after closing the room list, it triggers Play Now on the lobby view.
    /// </summary>
    void finishRoomListView()
    {
        RoomListView roomListView = GameObject.FindObjectOfType<RoomListView>();
        if (roomListView != null)
        {
            dialogManager.CloseView(PoolViewType.RoomList_View);
        }

        OnClickPlayNow();
        TimerManager.Instance.UnRegister("RoomList_View");
    }

    /// <summary>
    /// Presses the lobby's Play Now button if a LobbyView exists. No countdown follows, so the
    /// lobby tour ends here.
    /// </summary>
    public void OnClickPlayNow()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_LOBBY)
        {
            return;
        }

        LobbyView loby = GameObject.FindObjectOfType<LobbyView>();
        if (loby != null)
        {
            loby.OnClickPlayNow();
        }
    }

    /// <summary>
    /// Entry point for the table part.
    /// </summary>
    public void EnterGaple()
    {
        OnClickReady();
    }

    /// <summary>
    /// Both countdowns run side by side. The 3-count chain continues to the seat step, while the
    /// 160-count Return countdown fires finishReturn on its own schedule.
    /// </summary>
    public void OnClickReady()
    {
        //进入牌桌延时3秒点击准备
        TimerManager.Instance.Register("ClickReady", 3, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishReady));
        //启用返回机制
        TimerManager.Instance.Register("Return", 160, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishReturn));
    }

    /// <summary>
    /// Chains another 3-count countdown, ReadyOpenPlayer, before the seat step, then drops its own
    /// ClickReady timer.
    /// </summary>
    void finishReady()
    {
        TimerManager.Instance.Register("ReadyOpenPlayer", 3, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishReadyOpenPlayer));
        TimerManager.Instance.UnRegister("ClickReady");
    }

    void finishReadyOpenPlayer()
    {
        openPlayerInfoSelfView();
        TimerManager.Instance.UnRegister("ReadyOpenPlayer");
    }

    /// <summary>
    /// Table-only. Starts one coroutine per SeatView, staggered 5 seconds apart by their index in
    /// the array FindObjectsOfType returns, then registers WaitOpenCommunication with 6 counts per
    /// seat. Example with 4 seats: heads are clicked at 0, 5, 10 and 15 seconds, and
    /// WaitOpenCommunication gets 24 counts; with no seats it gets 0.
    /// </summary>
    public void openPlayerInfoSelfView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_TABLE)
        {
            return;
        }

        SeatView[] stViews = GameObject.FindObjectsOfType<SeatView>();
        for (int i = 0; i < stViews.Length; i++)
        {
            StartCoroutine(StartOpenSeatView(i, stViews[i]));
        }

        TimerManager.Instance.Register("WaitOpenCommunication", stViews.Length * 6, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(WaitOpenCommunicationView));
    }

    /// <summary>
    /// Only unregisters its own countdown; no further step is started from here.
    /// </summary>
    void WaitOpenCommunicationView()
    {
        TimerManager.Instance.UnRegister("WaitOpenCommunication");
    }

    /// <summary>
    /// timeCount is the seat index used as a delay multiplier: index 2 waits 10 seconds. The head
    /// button is pressed with a null argument, and then a close is scheduled.
    /// </summary>
    IEnumerator StartOpenSeatView(int timeCount, SeatView stView)
    {
        yield return Yielders.GetWaitForSeconds(timeCount * 5);
        stView.OnHeadBtnCallback(null);

        StartCoroutine(CloseSeatView());
    }

    /// <summary>
    /// Closes every open TablePlayerInfoDlg 3 seconds after a head click. Because seats are 5
    /// seconds apart, this close lands before the next seat's click (for example at 3, 8, 13 and 18
    /// seconds for four seats).
    /// </summary>
    IEnumerator CloseSeatView()
    {
        yield return Yielders.GetWaitForSeconds(3f);
        TablePlayerInfoDlg[] tpDlgs = GameObject.FindObjectsOfType<TablePlayerInfoDlg>();
        for (int j = 0; j < tpDlgs.Length; j++)
        {
            tpDlgs[j].ClosePanel();
        }
    }

    /// <summary>
    /// Closes the self info view when a PlayerInfoView is found, then moves on to the other-player
    /// step.
    /// </summary>
    void finishPlayerInfoSelfView()
    {
        PlayerInfoView infoSeftView = GameObject.FindObjectOfType<PlayerInfoView>();
        if (infoSeftView != null)
        {
            dialogManager.CloseView(PoolViewType.PlayerInfo_Self_View);
        }
        openPlayerInfoOtherView();
        TimerManager.Instance.UnRegister("PlayerInfoSelf");
    }

    /// <summary>
    /// Table-only. Opens PlayerInfo_Other_View when a PlayerInfoView is found, then waits 10 counts
    /// for finishPlayerInfoOtherView.
    /// </summary>
    public void openPlayerInfoOtherView()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_TABLE)
        {
            return;
        }

        PlayerInfoView infoOtherView = GameObject.FindObjectOfType<PlayerInfoView>();
        if (infoOtherView != null)
        {
            dialogManager.OpenView(PoolViewType.PlayerInfo_Other_View);
        }

        TimerManager.Instance.Register("PlayerInfoOther", 10, 1.0f, new ObdaVel.Public.CountdownTimer.IntervalCallbackDelegate(timerHandle), new ObdaVel.Public.CountdownTimer.EndCallbackDelegate(finishPlayerInfoOtherView));
    }

    /// <summary>
    /// Closes the other-player view if one is present, then continues to openCommunicationView.
    /// </summary>
    void finishPlayerInfoOtherView()
    {
        PlayerInfoView infoOtherView = GameObject.FindObjectOfType<PlayerInfoView>();
        if (infoOtherView != null)
        {
            dialogManager.CloseView(PoolViewType.PlayerInfo_Other_View);
        }

        openCommunicationView();
        TimerManager.Instance.UnRegister("PlayerInfoOther");
    }

    public void openCommunicationView()
    {
    }

    /// <summary>
    /// Closes the communication panel through its own ClosePanel rather than the dialog pool, then
    /// unregisters CommunicationView.
    /// </summary>
    void finishCommunicationView()
    {
        CommunicationView comView = GameObject.FindObjectOfType<CommunicationView>();
        if (comView != null)
        {
            comView.ClosePanel();
        }
        TimerManager.Instance.UnRegister("CommunicationView");
    }

    /// <summary>
    /// Runs when the 160-count Return countdown ends. Outside the table nothing happens; at the
    /// table it dispatches Send_Click_Return_Btn_Event on the context dispatcher, as the return
    /// button would.
    /// </summary>
    void finishReturn()
    {
        if (_gSceneStatus.CurrentScene != SceneType.SCENE_TABLE)
        {
            return;
        }
        g_dispatcher.Dispatch(MenuEvent.Send_Click_Return_Btn_Event);
    }

    #region Timer
    /// <summary>
    /// Interval callback handed to every countdown here; it receives an int. With its body empty,
    /// intervals have no effect, and only the end callbacks move the tour forward.
    /// </summary>
    public void timerHandle(int time)
    {
    }
    #endregion
}
