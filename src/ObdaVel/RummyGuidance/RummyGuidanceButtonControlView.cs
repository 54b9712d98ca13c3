/*
 * Draws the Rummy guidance table's buttons and tips and reports user clicks. Its show, enable and
 * update methods are driven by the mediator. Its click handlers dispatch commands on the context
 * dispatcher, except that a drop-mode click on the drop button goes back to the mediator on the
 * view's own dispatcher. Start hides the dynamic buttons and requests the current store discount
 * and bankrupt tip. A single drop button serves both drop and change room, and a flag records its
 * mode. The bankrupt discount countdown is kept in seconds in a field, ticked by a keyed timer and
 * unregistered when the view is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using strange.extensions.context.api;
using ObdaVel.Table;
using ObdaVel.Lobby;
using ObdaVel;
using Gaple;
using System.Collections;

using DG.Tweening;

namespace ObdaVel.RummyGuidance {

    public class RummyGuidanceButtonControlView : strange.extensions.mediation.impl.EventView {
        public Button btnMenu;
        public Button btnDrop;
        public GameObject goDrop;
        public Text textDropNum;
        public Text textChangeRoom;
        public GameObject goDeclare;
        public Button btnCollating;

        public Animation aniChestBox;

        public GameObject goStoreDiscount; //显示折扣数
        public GameObject goActivityPlayGameProgressTip;

        public GameObject goEF_Declare_Button;
        public GameObject goBankruptIcon;
        public Text textBankruptCountDownTime;
        public GameObject goDiscardBtn;
        public GameObject goGroupBtn;
        public GameObject goAutoCollateTip; //自动整理提示
        public Text textAutoCollateTip;

        /// <summary>
        /// Raised on the view's own dispatcher by OnClickDropRoom; the mediator hears it through
        /// m_view.dispatcher.
        /// </summary>
        internal static string CLICK_DROP_BTN = "CLICK_DROP_BTN";
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_globalDispatcher { get; set; }
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher m_crossDispatcher { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }


        
        /// <summary> 破产折扣倒计时, 单位s </summary>
        private int m_bankruptDiscountCountDownTime = -1;
        /// <summary>
        /// Registration and removal of the countdown timer must both use this key.
        /// </summary>
        private string m_lobbyBankruptCountDownKey = "lobbyBankruptCountDownKey";


        /// <summary>
        /// Set to true by ShowDropBtn and to false by ShowChangeRoomBtn; OnClickDropRoom reads it
        /// to choose between a drop and a room change.
        /// </summary>
        private bool m_isDropBtnValid = false;

        /// <summary>
        /// Flips on the first treasure box click, so the chest guidance entry runs at most once per
        /// view instance.
        /// </summary>
        private bool isFirstOpenChestList = false;
        public bool isCanGroup = false;
        protected override void Start() {
            base.Start();
            _init();
        }

        private void _init() {
            ShowDeclareBtn(false);
            m_globalDispatcher.Dispatch(ObdaVel.Payment.StoreEvent.Event_Update_Discount);
            ShowBankruptIcon(false);
            // Dispatched after the icon is hidden, so an answer that shows the icon is not undone
            // by the reset.
            m_globalDispatcher.Dispatch(ObdaVel.Main.LobbyEvent.CMD_SHOW_BANKRUPT_TIP);
            ShowDiscardBtn(false);
            ShowGroupBtn(false);
            ShowCollatingBtn(false);
            EnableDropBtn(false);
        }

        public void ShowAutoCollateTip(bool bShow)
        {
            if(null == goAutoCollateTip)
            {
                return;
            }

            // Hiding is immediate; showing waits for the parent's Animation clip and then hides
            // the tip again later.
            if(!bShow)
            {
                goAutoCollateTip.SetActive(bShow);
            }
            else
            {
                Animation ani = goAutoCollateTip.transform.parent.GetComponent<Animation>();
                float delayTime = 0.0f;
                if(null != ani)
                {
                    delayTime = ani.clip.length;
                }
                // With a parent clip of length d, the tip appears at d and hides at 2d + 4
                // seconds. For example, d = 0.5 shows it at 0.5 s and hides it at 5 s; with no
                // parent Animation, the tip shows for 4 s.
                Sequence mySequence = DOTween.Sequence();
                mySequence.AppendInterval(delayTime).AppendCallback(
                    () =>
                    {
                        goAutoCollateTip.SetActive(true);
                    }
                );
                mySequence.AppendInterval(delayTime + 4f).AppendCallback(
                    () =>
                    {
                        goAutoCollateTip.SetActive(false);
                    }
                );

                // The timed show and hide above still run when the text component is missing; only
                // the text setup is skipped.
                if (null == textAutoCollateTip)
                {
                    return;
                }
                // The localized text is built and wrapped only on first use, because later calls
                // find the text already set.
                if (string.IsNullOrEmpty(textAutoCollateTip.text))
                {
                    string textTip = Language.Instance.getStringWithKey("TableTips.AutoCollateTip");
                    int widthCount = 30;
                    if (textTip.Length >= widthCount)
                    {
                        int index = widthCount - 1;
                        // Text of 30 or more characters is wrapped by searching forward from index
                        // 29 for the first space and inserting a line break before it. For
                        // example, a first such space at index 33 breaks there and starts the
                        // second line with that space. If no space is found, the index reaches the
                        // end and the break is appended.
                        while (textTip[index] != ' ')
                        {
                            ++index;
                            if (index >= textTip.Length)
                            {
                                break;
                            }
                        }
                        textTip = textTip.Insert(index, System.Environment.NewLine);
                    }

                    textAutoCollateTip.text = textTip;
                }

            }

        }

        #region 破产折扣包
        public void ShowBankruptIcon(bool bShow)
        {
            if (null == goBankruptIcon)
            {
                return;
            }
            goBankruptIcon.SetActive(bShow);
        }

        /// <summary>
        /// Used after a return from the background: subtracts the elapsed seconds from the
        /// remaining time, floors the result at 0 and restarts the timer. For example, 300 left
        /// with 120 elapsed restarts at 180. It does nothing when no countdown is running (0 or the
        /// initial -1).
        /// </summary>
        public void UpdateBankruptDiscountCountDown(int deltaTime)
        {
            if (m_bankruptDiscountCountDownTime <= 0)
            {
                return;
            }
            int time = (m_bankruptDiscountCountDownTime - deltaTime) > 0 ? (m_bankruptDiscountCountDownTime - deltaTime) : 0;
            BankruptDiscountCountDown(time);
        }

        public void BankruptDiscountCountDown(int totalCountDowmTime)
        {
            if (null == textBankruptCountDownTime)
            {
                return;
            }
            // The field holds the live remaining seconds, which the tick callback decrements, so
            // it is what GetCurBankruptCountDown and the bankrupt click report. Nothing is stored
            // when the text component is missing.
            m_bankruptDiscountCountDownTime = totalCountDowmTime;
            TimerManager.Instance.Register( m_lobbyBankruptCountDownKey,
                                            m_bankruptDiscountCountDownTime,
                                            1f,
                                            _bankruptDiscountCountDownIntervalCallback,
                                            _bankruptDiscountCountDownEndCallback);
        }

        private void _bankruptDiscountCountDownIntervalCallback(int i)
        {
            if (m_bankruptDiscountCountDownTime >= 1)
            {
                m_bankruptDiscountCountDownTime--;
            }
            if (null != textBankruptCountDownTime)
            {
                // Shows integer minutes plus one, and the count never drops below 0. For example,
                // 125 seconds becomes 124 after a tick and shows 124/60 + 1 = 3 min; at 0 it shows
                // 1 min.
                textBankruptCountDownTime.text = string.Format("{0} min", m_bankruptDiscountCountDownTime / 60 + 1);
            }
        }

        /// <summary>
        /// When the timer ends, the state command is dispatched with no value, while the click and
        /// save paths send the remaining seconds.
        /// </summary>
        private void _bankruptDiscountCountDownEndCallback()
        {
            ShowBankruptIcon(false);
            m_globalDispatcher.Dispatch(ObdaVel.Main.BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE);
        }

        #endregion
        #region 新增牌局玩牌进度按钮
        public void ShowActivityPlayGameProgressTip(List<ActivityCenterPlayPokerProgressData> arrData)
        {
            // Returns quietly for an empty list, or when the tip lacks its Animation or
            // ActivityPlayGameProgressInfo component.
            if (arrData.Count == 0)
            {
                return;
            }
            if (null == goActivityPlayGameProgressTip)
            {
                return;
            }
            Animation ani = goActivityPlayGameProgressTip.GetComponent<Animation>();
            if (null == ani)
            {
                return;
            }
            var info = goActivityPlayGameProgressTip.GetComponent<ActivityPlayGameProgressInfo>();
            if (null == info)
            {
                return;
            }

            StartCoroutine(_showPlatGameProgressTip(arrData, ani, info));
        }

        private IEnumerator _showPlatGameProgressTip(List<ActivityCenterPlayPokerProgressData> arrData, Animation ani, ActivityPlayGameProgressInfo info)
        {
            // Each entry gets a 3-second slot: it is shown and filled, stays for 3 s minus the
            // disappear clip length, then plays the clip and is hidden. For example, a 0.5 s clip
            // gives 2.5 s visible plus 0.5 s fading per entry.
            float interval = 3f;

            for (int i = 0; i < arrData.Count; ++i)
            {
                ShowActivityPlayGameProgressTip(true);
                info.UpdateProgressInfo(arrData[i]);
                string aniName = "Tip_Disappear_Activity";
                AnimationClip clip = ani.GetClip(aniName);
                if (null == clip)
                {
                    // A missing disappear clip ends the sequence with the current entry left
                    // visible.
                    yield break;
                }
                yield return Yielders.GetWaitForSeconds(interval - clip.length);
                ani.Play(aniName);
                yield return Yielders.GetWaitForSeconds(clip.length);//消失动画时长
                ShowActivityPlayGameProgressTip(false);
            }
        }

        public void ShowActivityPlayGameProgressTip(bool isShow)
        {
            if (null == goActivityPlayGameProgressTip)
            {
                return;
            }
            goActivityPlayGameProgressTip.SetActive(isShow);
        }
        #endregion

        public void UpdateStoreDiscount(int nDiscount)
        {
            if (goStoreDiscount == null)
            {
                return;
            }
            // Zero or negative hides the badge, including the -1 sent when there is no store
            // model. Otherwise the first child's Text shows the value with a percent sign, so 20
            // becomes 20%.
            if (nDiscount <= 0)
            {
                goStoreDiscount.SetActive(false);
                return;
            }

            Transform tsfDiscount = goStoreDiscount.transform.GetChild(0);
            if (tsfDiscount == null)
            {
                return;
            }
            Text textDiscount = tsfDiscount.GetComponent<Text>();
            if (textDiscount == null)
            {
                return;
            }

            goStoreDiscount.SetActive(true);
            textDiscount.text = string.Format("{0}%", nDiscount);
        }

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

        /// <summary>
        /// 更改箱子动画
        /// </summary>
        /// <param name="isOpen">true: 箱子打开状态, false:箱子关闭</param>
        /// 
        public void UpdateChestBoxAniState(bool isOpen)
        {
            if (null == aniChestBox)
            {
                return;
            }

            // Opening plays the open clip and queues the remain-get clip after it. A missing open
            // clip plays nothing, while a missing remain-get clip still leaves the open clip
            // playing.
            if (isOpen)
            {
                string aniOpen = "TreasureChest_Open";
                AnimationClip clipOpen = aniChestBox.GetClip(aniOpen);
                if (null == clipOpen)
                {
                    return;
                }

                aniChestBox.Play(aniOpen);
                
                string aniRemainGet = "TreasureChest_RemainGet";
                AnimationClip clip = aniChestBox.GetClip(aniRemainGet);
                if (null == clip)
                {
                    return;
                }
                aniChestBox.PlayQueued(aniRemainGet);
            }
            else
            {
                string aniClose = "TreasureChest_Close";
                AnimationClip clipClose = aniChestBox.GetClip(aniClose);
                if (null == clipClose)
                {
                    return;
                }

                // Stops any open or remain-get clip still running before the close clip starts.
                aniChestBox.Stop();
                aniChestBox.Play(aniClose);
            }
        }

        /// <summary>
        /// 使能整理按钮可响应事件
        /// </summary>
        public void EnableCollatBtnClickEvent(bool isEnable)
        {
            if (null == btnCollating)
            {
                TFDebugLog.Error("ButtonControlView:EnableCollatBtnClickEvent,btnCollating is null");
                return;
            }
            // Only raycastTarget changes, so the button stays visible while pointer hits on that
            // graphic are switched on or off. Nothing happens if the component is absent.
            NoDrawingRayCastImg noDrawingRayCastImg = btnCollating.GetComponent<NoDrawingRayCastImg>();
            if (null != noDrawingRayCastImg) noDrawingRayCastImg.raycastTarget = isEnable;
        }

        /// <summary>
        /// 显示整理按钮
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowGroupBtn(bool isShow)
        {
            goGroupBtn.SetActive(isShow);
        }

        public void OnClickGroupBtn()
        {
            m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.EVENT_CLICK_GROUP_BTN);
        }

        /// <summary>
        /// 显示declare按钮
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowDeclareBtn(bool isShow, bool isMyWin = false)
        {
            
			if (null == goDeclare) {
                TFDebugLog.Error("ButtonControlView:ShowDeclareBtn,goDeclare is null");
				return;
			}
            // The auto-collate tip shows only with a non-winning declare button, and is hidden
            // whenever the button is hidden.
            ShowAutoCollateTip(isShow && !isMyWin);
            goDeclare.SetActive(isShow);
            
			if (isShow) {
				Animation ani = goDeclare.GetComponent<Animation>();
				if (null == ani) {
					return;
				}
                // The win effect is set only when the declare object has an Animation, because the
                // method returns before this point otherwise.
                if(null != goEF_Declare_Button)
                {
                    goEF_Declare_Button.SetActive(isMyWin);
                }

                // After the declare object's default clip length, the Panel child's CanvasGroup
                // alpha is set to 1. A missing Panel or CanvasGroup skips this step.
                Sequence mySequence = DOTween.Sequence();
                mySequence.AppendInterval(ani.clip.length).AppendCallback(
                    () => {
                        Transform tsfPanel = goDeclare.transform.Find("Panel");
                        if(null == tsfPanel)
                        {
                            return;
                        }
                        CanvasGroup cvsGroup = tsfPanel.GetComponent<CanvasGroup>();
                        if(null == cvsGroup)
                        {
                            return;
                        }
                        cvsGroup.alpha = 1f;
                    }
                    );
			}
		}

        public void ShowDiscardBtn(bool bShow)
        {
            if (null == goDiscardBtn)
            {
                TFDebugLog.Error("ButtonControlView:ShowDiscardBtn,goDeclare is null");
                return;
            }

            // The discard button is never shown while the declare button is active, whatever bShow
            // says.
            if (goDeclare.activeSelf)
                bShow = false;
            goDiscardBtn.SetActive(bShow);
        }

        public void OnClickDiscardBtn(GameObject go)
        {
            m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_CLICK_DISCARD_BTN);
        }

        public void OnClickBankruptBtn(GameObject go)
        {
            // Sends the remaining seconds, or -1 if no countdown has started, before opening the
            // discount dialog.
            m_globalDispatcher.Dispatch(ObdaVel.Main.BankruptDiscountEvent.CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE, m_bankruptDiscountCountDownTime);
            m_manager.OpenView(PoolViewType.Bankrupt_Discount_View);
        }

        public int GetCurBankruptCountDown()
        {
            return m_bankruptDiscountCountDownTime;
        }
        public void OnClickMenuBtn(GameObject go) {
        }

        public void OnClickChatBtn(GameObject go)
        {
            m_manager.OpenView(PoolViewType.Communicaton_View);
        }

        public void OnClickShopBtn(GameObject go) 
		{
            m_globalDispatcher.Dispatch(ObdaVel.Main.GiftStoreEvent.CMD_Set_Entry_Gift_Store,ObdaVel.Lobby.EntryGiftStoreStatus.Entry_StoreSystem);
            m_globalDispatcher.Dispatch(ObdaVel.Payment.StoreEvent.CMD_Open_Store_View_Event);
        }

        public void OnClickTreasureBoxBtn(GameObject go) 
		{
            GameObject goChestView = m_manager.OpenView(PoolViewType.ChestList_View);
            if (null == goChestView)
            {
                return;
            }
            // The flag is set before the ChestBtnView lookup, so a missing component is not
            // retried on later clicks.
            if (!isFirstOpenChestList) //guidance
            {
                isFirstOpenChestList = !isFirstOpenChestList;
                ChestBtnView chestBtnView = goChestView.GetComponent<ChestBtnView>();
                if (null == chestBtnView)
                {
                    return;
                }
                chestBtnView.OnEnter();
            }
        }

        public void OnClickCollatingBtn(GameObject go) 
		{
			m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_SORT_HANDCARDS);
        }

		public void OnClickDeclareBtn() 
		{
			// Disables posting hand cards first; DeclareAction then hides the declare and drop
			// buttons and sends the declare command.
			m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.HandCardCtrlEvent.EVENT_SET_POST_HANDCARD_ENABLE, false);
			DeclareAction();
		}
			
		public void OnClickDropRoom() {
			// In drop mode the click goes to the mediator, which chooses between a drop popup and
			// a direct drop; in change-room mode it applies for a room change.
			if (m_isDropBtnValid) {
				dispatcher.Dispatch(CLICK_DROP_BTN);
			} else {
				m_globalDispatcher.Dispatch(ObdaVel.Table.TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM);
			}
        }

        public void DeclareAction()
        {
            ShowDeclareBtn(false);
            EnableDropBtn(false);
            m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.ButtonCtrlEvent.CMD_CLICK_DECLARE_BTN);
        }

        public void ShowMenuBtn(bool isShow)
		{
			btnMenu.gameObject.SetActive(isShow);
		}
			
		public void EnableDropBtn(bool isEnable) {
			if(null == btnDrop)
			{
				TFDebugLog.Error("ButtonControlView:EnableDropBtn,btnDrop is null");
				return;
			}
			btnDrop.gameObject.SetActive(isEnable);
		}
		
		/// <summary>
		/// Switches the shared button to drop mode. The mode flag is set even if a label object is
		/// missing, and a negative chip value makes Convert.ToUInt64 throw OverflowException.
		/// </summary>
		public void ShowDropBtn(long chips) {
			EnableDropBtn(true);
			m_isDropBtnValid = true;
			if(null == textChangeRoom)
			{
				TFDebugLog.Error("ButtonControlView:ShowDropBtn,textChangeRoom is null");
				return;
			}
			textChangeRoom.gameObject.SetActive(false);

			if(null == goDrop)
			{
				TFDebugLog.Error("ButtonControlView:ShowDropBtn,goDrop is null");
				return;
			}
			goDrop.SetActive(true);

			var dropStr = ObdaVel.Public.FormatUtility.GetFormatOmitChipsNum(System.Convert.ToUInt64(chips), true, 2);

			if(null != textDropNum)
			{
				textDropNum.text = dropStr;
			}
			
		}
			
		public void ShowChangeRoomBtn() {
			EnableDropBtn(true);
			m_isDropBtnValid = false;

			if(null == textChangeRoom)
			{
				TFDebugLog.Error("ButtonControlView:ShowDropBtn,textChangeRoom is null");
				return;
			}
			textChangeRoom.gameObject.SetActive(true);

			if(null == goDrop)
			{
				TFDebugLog.Error("ButtonControlView:ShowDropBtn,goDrop is null");
				return;
			}
			goDrop.SetActive(false);
		}
    
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the keyed countdown timer so its callbacks stop with the view.
            UnRegistCountDown();
        }

        public void UnRegistCountDown()
        {
            TimerManager.Instance.UnRegister(m_lobbyBankruptCountDownKey);
        }
    }
}
