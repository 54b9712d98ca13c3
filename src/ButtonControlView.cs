/*
 * Drives the table's button bar: the shared drop/change-room button, the declare, collating, group
 * and discard buttons, the chest box animation, the store discount badge, the bankrupt discount
 * countdown and the activity progress tips. Button clicks become events on the global dispatcher.
 * The drop click is the exception: in drop mode it goes to the view's own dispatcher, where the
 * mediator decides what to do. The mediator calls the Show/Enable methods when table events
 * arrive. The bankrupt countdown lives in one field that the timer's interval callback decrements
 * and the foreground-resume path shortens; OnDestroy unregisters that timer by its key.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using DG.Tweening;

using ObdaVel.Public;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using ObdaVel.Main;
using ObdaVel.Payment;
using ObdaVel.Table;
using ObdaVel.Table.Rummy;
using System.Collections.Generic;
using ObdaVel.Lobby;

public class ButtonControlView : strange.extensions.mediation.impl.EventView
{
    /// <summary>
    /// Event name raised on the view's own dispatcher when the shared button is clicked in drop
    /// mode; the mediator subscribes to it by this name.
    /// </summary>
    internal static string CLICK_DROP_BTN = "CLICK_DROP_BTN";

    public Button btnMenu;
    public Button btnDrop;
    public GameObject goDrop;
    public Text textDropNum;

    public Text textChangeRoom;

    public GameObject goDeclare;

    public Button btnCollating;

    public Animation aniChestBox;

    public GameObject goStoreDiscount;

    public GameObject goActivityPlayGameProgressTip;

    public GameObject goEF_Declare_Button;
    
    public GameObject goBankruptIcon;
    public Text textBankruptCountDownTime;

    public GameObject goDiscardBtn;

    public GameObject goGroupBtn;
    public GameObject goAutoCollateTip;
    public Text textAutoCollateTip;

    /// <summary>
    /// Set to true by ShowDropBtn and to false by ShowChangeRoomBtn; OnClickDropRoom reads it to
    /// choose between dropping and asking for a room change. It starts false, so the button acts as
    /// change-room until ShowDropBtn runs.
    /// </summary>
    private bool m_isDropBtnValid;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_globalDispatcher { get; set; }

    [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
    public IEventDispatcher m_crossDispatcher { get; set; }

    [Inject]
    public IDialogPoolManager m_manager { get; set; }

    [Inject]
    public IDiamondWinnerMainModel m_diamondMainModel { get; set; }

    public GameObject goDiamondWinnerIcon;

    /// <summary>
    /// Remaining countdown in seconds; -1 means none has been started. Any value of 0 or below
    /// makes UpdateBankruptDiscountCountDown do nothing.
    /// </summary>
    private int m_bankruptDiscountCountDownTime = -1;
    /// <summary>
    /// The same key registers and unregisters the countdown timer, so BankruptDiscountCountDown and
    /// UnRegistCountDown must agree on it.
    /// </summary>
    private string m_lobbyBankruptCountDownKey = "lobbyBankruptCountDownKey";

    protected override void Start()
    {
        base.Start();

        _init();
    }

    /// <summary>
    /// Hides the elements first, then dispatches the discount and bankrupt-tip events, so that
    /// handlers of those events can turn the badge and icon back on.
    /// </summary>
    void _init()
    {
        ShowDeclareBtn(false);
        m_globalDispatcher.Dispatch(StoreEvent.Event_Update_Discount);

        ShowBankruptIcon(false);
        m_globalDispatcher.Dispatch(LobbyEvent.CMD_SHOW_BANKRUPT_TIP);

        ShowDiscardBtn(false);

        ShowGroupBtn(false);

        ShowDiamondIcon();
    }

    public void ShowDiamondIcon()
    {
        if(null == goDiamondWinnerIcon)
        {
            Gaple.TFDebugLog.Error("LobbyView:ShowBankruptIcon,ShowDiamondIcon is null.");
            return;
        }

        // Visibility follows the model flag directly, so a later call re-syncs the icon with the
        // model.
        goDiamondWinnerIcon.SetActive(m_diamondMainModel.HasDiamonWinner);
    }

    /// <summary>
    /// Shows the auto-collate tip at most once, guarded by a flag on the MainConfig singleton. The
    /// tip appears after the declare animation's length T and hides T+4 seconds after that. For
    /// example, T = 0.5 shows it at 0.5 s and hides it at 5.0 s. Any call that does not pass this
    /// check hides the tip at once.
    /// </summary>
    public void ShowAutoCollateTip(bool bShow)
    {
        if(null == goAutoCollateTip)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowAutoCollateTip,goAutoCollateTip is null.");
            return;
        }

        if (null == goDeclare)
            return;

        // The flag is set before scheduling, so a second call with true falls to the else branch
        // and hides the tip instead of scheduling it again.
        if(bShow && !Singleton<MainConfig>.Instance.bAlreadyAppearAutoCollateTip)
        {
            Singleton<MainConfig>.Instance.bAlreadyAppearAutoCollateTip = true;

            Animation declareAnim = goDeclare.GetComponent<Animation>();
            // Stays zero when there is no Animation component, so the tip shows on the next tween
            // update and hides about 4 s later.
            float timeLenth = 0;
            if(null != declareAnim)
                timeLenth = declareAnim.clip.length;
            
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(timeLenth).AppendCallback(() => { goAutoCollateTip.SetActive(true); });
            seq.AppendInterval(timeLenth + 4).AppendCallback(() => { goAutoCollateTip.SetActive(false); });

            // The tween is already scheduled, so returning here still shows and hides the tip;
            // only the text fill is skipped.
            if (null == textAutoCollateTip)
            {
                Gaple.TFDebugLog.Error("ButtonControlView:ShowAutoCollateTip,textAutoCollateTip is null.");
                return;
            }

            // Text is built only when the label is empty, so the wrapping below runs once and
            // later calls reuse it.
            if(string.IsNullOrEmpty(textAutoCollateTip.text))
            {
                string tmpTip = Language.Instance.getStringWithKey("TableTips.AutoCollateTip");
                // Wraps text of 30 or more characters: starting at index 29, scan forward to the
                // first space and insert a newline there. Example: with a 40-character tip whose
                // first space at or after index 29 is at 33, the newline goes in at index 33,
                // before that space. If no space is found, addPos reaches Length and the newline
                // is appended at the end.
                int addStringWidth = 30;
                if (tmpTip.Length >= addStringWidth)
                {
                    int addPos = addStringWidth - 1;
                    while (tmpTip[addPos] != ' ')
                    {
                        ++addPos;
                        if (addPos >= tmpTip.Length)
                            break;
                    }

                    tmpTip = tmpTip.Insert(addPos, System.Environment.NewLine);
                }

                textAutoCollateTip.text = tmpTip;
            }
        }
        else
        {
            goAutoCollateTip.SetActive(false);
        }
    }
    
    public void ShowBankruptIcon(bool bShow)
    {
        if (null == goBankruptIcon)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowBankruptIcon,goBankruptIcon is null.");
            return;
        }

        goBankruptIcon.SetActive(bShow);
    }

    /// <summary>
    /// Shortens a running countdown by the time passed in the background, clamped at 0, and
    /// re-registers the timer with the remainder. For example, 300 remaining and 120 elapsed
    /// restarts it at 180, while 500 elapsed restarts it at 0.
    /// </summary>
    public void UpdateBankruptDiscountCountDown(int deltaTime)
    {
        if (m_bankruptDiscountCountDownTime <= 0)
            return;

        int curSecond = m_bankruptDiscountCountDownTime - deltaTime > 0 ? m_bankruptDiscountCountDownTime - deltaTime : 0;
        BankruptDiscountCountDown(curSecond);
    }

    /// <summary>
    /// Stores the new total and registers the timer under the shared key. If the label is missing
    /// it returns first, so the field keeps its old value and no timer starts.
    /// </summary>
    public void BankruptDiscountCountDown(int totalCountDowmTime)
    {
        if (null == textBankruptCountDownTime)
            return;
        
        m_bankruptDiscountCountDownTime = totalCountDowmTime;
        TimerManager.Instance.Register(m_lobbyBankruptCountDownKey, m_bankruptDiscountCountDownTime, 1, _bankruptDiscountCountDownIntervalCallback, _bankruptDiscountCountDownEndCallback);
    }

    /// <summary>
    /// Each tick lowers the count without going below 0, then shows seconds/60 + 1 minutes. For
    /// example, 125 shows "3 min", 59 shows "1 min" and 0 shows "1 min".
    /// </summary>
    private void _bankruptDiscountCountDownIntervalCallback(int i)
    {
        if (m_bankruptDiscountCountDownTime >= 1)
        {
            --m_bankruptDiscountCountDownTime;
        }

        if (null != textBankruptCountDownTime)
        {
            textBankruptCountDownTime.text = string.Format("{0} min", m_bankruptDiscountCountDownTime / 60 + 1);
        }
    }

    /// <summary>
    /// On expiry, hides the icon and dispatches the state change without data.
    /// </summary>
    private void _bankruptDiscountCountDownEndCallback()
    {
        ShowBankruptIcon(false);
        m_globalDispatcher.Dispatch(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE);
    }

    /// <summary>
    /// An empty list does nothing. The Animation and ActivityPlayGameProgressInfo components are
    /// checked before the coroutine starts, so the coroutine can use them without checks.
    /// </summary>
    public void ShowActivityPlayGameProgressTip(List<ActivityCenterPlayPokerProgressData> arrData)
    {
        if (arrData.Count == 0)
            return;

        if (null == goActivityPlayGameProgressTip)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowActivityPlayGameProgressTip,goActivityPlayGameProgressTip is null");
            return;
        }

        Animation ani = goActivityPlayGameProgressTip.GetComponent<Animation>();
        if(null == ani)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowActivityPlayGameProgressTip,animation is null");
            return;
        }

        ActivityPlayGameProgressInfo info = goActivityPlayGameProgressTip.GetComponent<ActivityPlayGameProgressInfo>();
        if(null == info)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowActivityPlayGameProgressTip,ActivityPlayGameProgressInfo is null");
            return;
        }

        StartCoroutine(_showPlatGameProgressTip(arrData, ani, info));
    }

    /// <summary>
    /// For each entry: show the tip, fill it, wait (3 s − clip length), play the disappear clip,
    /// wait the clip length, then hide. Each entry therefore takes 3 s; a 0.5 s clip gives 2.5 s +
    /// 0.5 s. A missing clip ends the loop with the tip still visible.
    /// </summary>
    System.Collections.IEnumerator _showPlatGameProgressTip(List<ActivityCenterPlayPokerProgressData> arrData, Animation ani, ActivityPlayGameProgressInfo info)
    {
        float interval = 3.0f;
        for (int i = 0; i < arrData.Count; ++i)
        {
            ShowActivityPlayGameProgressTip(true);

            info.UpdateProgressInfo(arrData[i]);

            string aniName = "Tip_Disappear_Activity";
            AnimationClip clip = ani.GetClip(aniName);
            if (null == clip)
            {
                yield break;
            }

            yield return Yielders.GetWaitForSeconds(interval - clip.length);
            ani.Play(aniName);

            yield return Yielders.GetWaitForSeconds(clip.length);
            ShowActivityPlayGameProgressTip(false);

        }
    }

    /// <summary>
    /// Overload used by the coroutine and by ClearView; it only toggles visibility and does not
    /// stop a running coroutine.
    /// </summary>
    public void ShowActivityPlayGameProgressTip(bool isShow)
    {
        if (null == goActivityPlayGameProgressTip)
        {
            return;
        }

        goActivityPlayGameProgressTip.SetActive(isShow);
    }

    /// <summary>
    /// A discount of 0 or below hides the badge; the mediator passes -1 when it has no store model.
    /// The label is the badge's first child, so 30 shows "30%".
    /// </summary>
    public void UpdateStoreDiscount(int nDiscount)
    {
        if (goStoreDiscount == null)
            return;

        if (nDiscount <= 0)
        {
            goStoreDiscount.SetActive(false);
            return;
        }

        Transform tfText = goStoreDiscount.transform.GetChild(0);
        if (tfText == null)
            return;


        Text halfDayDiscount = tfText.GetComponent<Text>();
        if (halfDayDiscount == null)
            return;

        goStoreDiscount.SetActive(true);
        halfDayDiscount.text = string.Format("{0}%", nDiscount);
    }

    #region implicit members from ButtonController
    /// <summary>
    /// Resets the per-round buttons to hidden or disabled; the menu, bankrupt icon, chest box and
    /// discount badge are left as they are.
    /// </summary>
    public void ClearView()
    {
        EnableDropBtn(false);
        ShowDeclareBtn(false);
        ShowCollatingBtn(false);
        ShowActivityPlayGameProgressTip(false);
        ShowDiscardBtn(false);
        ShowGroupBtn(false);
    }

    public void ShowCollatingBtn(bool isShow)
    {
        if (null == btnCollating)
        {
            return;
        }

        btnCollating.gameObject.SetActive(isShow);
    }

    public void UpdateChestBoxAniState(bool isOpen)
    {
        if (null == aniChestBox)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:UpdateChestBoxAniState,aniChestBox is null");
            return;
        }

        // Opening plays the open clip, then queues the remain clip behind it; a missing clip stops
        // the sequence at that point.
        if (isOpen)
        {
            string openChestAni = "TreasureChest_Open";
            AnimationClip clip = aniChestBox.GetClip(openChestAni);
            if (null == clip)
            {
                return;
            }
            aniChestBox.Play(openChestAni);

            //保持显示状态
            string remainGetChestAni = "TreasureChest_RemainGet";
            AnimationClip remainClip = aniChestBox.GetClip(remainGetChestAni);
            if (null == remainClip)
            {
                return;
            }

            aniChestBox.PlayQueued(remainGetChestAni);
        }
        else
        {
            string closeChestAni = "TreasureChest_Close";
            AnimationClip clip = aniChestBox.GetClip(closeChestAni);
            if (null == clip)
            {
                return;
            }

            // Stop clears whatever is playing, including a queued remain clip, before the close
            // clip plays.
            aniChestBox.Stop();
            aniChestBox.Play(closeChestAni);
        }
    }

    /// <summary>
    /// Blocks or allows clicks by toggling raycastTarget on the NoDrawingRayCastImg, while the
    /// button stays visible. OnClickCollatingBtn disables it, and the mediator's enable event turns
    /// it back on.
    /// </summary>
    public void EnableCollatBtnClickEvent(bool isEnable)
    {
        if (null == btnCollating)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:EnableCollatBtnClickEvent,btnCollating is null");
            return;
        }

        NoDrawingRayCastImg noImg = btnCollating.GetComponent<NoDrawingRayCastImg>();
        if (null != noImg)
        {
            noImg.raycastTarget = isEnable;
        }
    }

    public void ShowGroupBtn(bool isShow)
    {
        goGroupBtn.SetActive(isShow);
    }

    public void OnClickGroupBtn()
    {
        m_globalDispatcher.Dispatch(ButtonCtrlEvent.EVENT_CLICK_GROUP_BTN);
    }

    /// <summary>
    /// The auto-collate tip is requested only when showing the declare button for a declare that is
    /// not your own win; the goEF_Declare_Button effect shows only for your own win. After the
    /// declare Animation clip's length, the Panel child's CanvasGroup alpha is set to 1.
    /// </summary>
    public void ShowDeclareBtn(bool isShow, bool isMyWin = false)
    {
        if (null == goDeclare)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDeclareBtn,goDeclare is null");
            return;
        }

        ShowAutoCollateTip(isShow && !isMyWin);

        goDeclare.SetActive(isShow);

        if (isShow)
        {
            Animation clip = goDeclare.GetComponent<Animation>();
            if (null == clip)
            {
                return;
            }

            if(null != goEF_Declare_Button)
            {
                goEF_Declare_Button.SetActive(isMyWin);
            }

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(clip.clip.length).AppendCallback(() =>
            {
                Transform tfPanel = goDeclare.transform.Find("Panel");
                if (null == tfPanel)
                {
                    return;
                }
                CanvasGroup canvasGroup = tfPanel.GetComponent<CanvasGroup>();
                if (null == canvasGroup)
                {
                    return;
                }

                canvasGroup.alpha = 1f;
            });
        }
    }

    public void ShowDiscardBtn(bool bShow)
    {
        if (null == goDiscardBtn)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDiscardBtn,goDeclare is null");
            return;
        }

        // Discard stays hidden while the declare button is active, whatever the caller asks.
        if (goDeclare.activeSelf)
            bShow = false;

        goDiscardBtn.SetActive(bShow);
    }

    public void OnClickDiscardBtn(GameObject go)
    {
        m_globalDispatcher.Dispatch(ButtonCtrlEvent.CMD_CLICK_DISCARD_BTN);
    }

    public void OnClickBankruptBtn(GameObject go)
    {
        // Sends the current remaining countdown with the event before opening the discount view,
        // so the receiver can continue from that value.
        m_globalDispatcher.Dispatch(BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, m_bankruptDiscountCountDownTime);
        m_manager.OpenView(PoolViewType.Bankrupt_Discount_View);
    }

    public int GetCurBankruptCountDown()
    {
        return m_bankruptDiscountCountDownTime;
    }

    public void OnClickMenuBtn(GameObject go)
    {
        ShowMenuBtn(false);
        m_manager.OpenView(PoolViewType.MenuList_View);
    }
    
    public void OnClickChatBtn(GameObject go)
    {
        m_manager.OpenView(PoolViewType.Communicaton_View);
    }


    public void OnClickShopBtn(GameObject go)
    {
        m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_StoreSystem);
        m_globalDispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);

    }

    /// <summary>
    /// Turned true on the first successful open of the chest list, so OnEnter runs only that once.
    /// The flag flips before the component check, so a missing ChestBtnView is not retried.
    /// </summary>
    bool isFirstOpenChestList = false;
    public void OnClickTreasureBoxBtn(GameObject go)
    {
        GameObject chestBox = m_manager.OpenView(PoolViewType.ChestList_View);
        if (null == chestBox)
        {
            return;
        }
        if (!isFirstOpenChestList)
        {
            isFirstOpenChestList = !isFirstOpenChestList;
            ChestBtnView chestBoxView = chestBox.GetComponent<ChestBtnView>();
            if (null == chestBoxView)
            {
                return;
            }

            chestBoxView.OnEnter();
        }
    }

    public void OnClickCollatingBtn(GameObject go)
    {
        EnableCollatBtnClickEvent(false);

        m_globalDispatcher.Dispatch(ButtonCtrlEvent.CMD_SORT_HANDCARDS);
    }

    public void OnClickDeclareBtn()
    {
        // Posting hand cards is disabled before the declare runs, so cards cannot be played while
        // declaring.
        m_globalDispatcher.Dispatch(HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);

        DeclareAction();
    }

    /// <summary>
    /// The same button serves two modes. In drop mode the click goes to the view's own dispatcher,
    /// so the mediator can check table state; otherwise a room change is requested on the global
    /// dispatcher.
    /// </summary>
    public void OnClickDropRoom()
    {
        if (m_isDropBtnValid)
        {
            dispatcher.Dispatch(CLICK_DROP_BTN);
        }
        else
        {
            m_globalDispatcher.Dispatch(TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM);
        }

    }

    public void DeclareAction()
    {
        // Hides declare and drop first, so a second click cannot dispatch the declare again.
        ShowDeclareBtn(false);
        EnableDropBtn(false);

        m_globalDispatcher.Dispatch(ButtonCtrlEvent.CMD_CLICK_DECLARE_BTN);
    }

    public void ShowMenuBtn(bool isShow)
    {
        btnMenu.gameObject.SetActive(isShow);
    }


    public void EnableDropBtn(bool isEnable)
    {
        if (null == btnDrop)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:EnableDropBtn,btnDrop is null");
            return;
        }

        btnDrop.gameObject.SetActive(isEnable);
    }

    public void ShowDropBtn(long chips)
    {

        EnableDropBtn(true);

        // The mode is set before the null checks, so the click behaves as drop even if the labels
        // are missing.
        m_isDropBtnValid = true;

        if (null == textChangeRoom)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDropBtn,textChangeRoom is null");
            return;
        }
        textChangeRoom.gameObject.SetActive(false);

        if (null == goDrop)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDropBtn,goDrop is null");
            return;
        }

        goDrop.SetActive(true);

        // Convert.ToUInt64 throws OverflowException for negative chips, so callers must pass 0 or
        // more.
        string dropNum = FormatUtility.GetFormatOmitChipsNum(System.Convert.ToUInt64(chips), true, 2);
        textDropNum.text = dropNum;
    }

    public void ShowChangeRoomBtn()
    {
        EnableDropBtn(true);

        // Mirrors ShowDropBtn: the mode flag changes before the label checks.
        m_isDropBtnValid = false;

        if (null == textChangeRoom)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDropBtn,textChangeRoom is null");
            return;
        }
        textChangeRoom.gameObject.SetActive(true);

        if (null == goDrop)
        {
            Gaple.TFDebugLog.Error("ButtonControlView:ShowDropBtn,goDrop is null");
            return;
        }

        goDrop.SetActive(false);
    }

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unregisters the countdown, so timer callbacks do not run against a destroyed view.
        UnRegistCountDown();
    }

    public void UnRegistCountDown()
    {
        TimerManager.Instance.UnRegister(m_lobbyBankruptCountDownKey);
    }
}
