/*
 * Builds the lobby reward list from the register and sign-in models and the static ChestItemData
 * flags, setting each entry's label, button and red dot, and runs the daily login-award countdown
 * through TimerManager. Start sends the login-award time request on the global dispatcher, then
 * OnEnter fills the list and plays its appear animation. Each red-dot setter calls
 * UpdateChestBoxAniState when its dot changes, and that method dispatches the chest animation
 * state only when the open/closed result flips. Timer ticks write the remaining seconds back into
 * ChestItemData; when the timer ends, the award is marked ready and the time is dispatched for
 * saving. Clicking an entry opens its dialog through the pool manager and closes this list.
 */
using UnityEngine;
using ObdaVel.Lobby;
using UnityEngine.UI;
using Gaple;
using ObdaVel.Public;
using ObdaVel.Main;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Table.Rummy;


    /// <summary>
    /// Lobby chest list: shows the state of each reward, the red dots and the login-reward
    /// countdown.
    /// </summary>
    public class ChestBtnView : strange.extensions.mediation.impl.EventView
    {
        #region IOC
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT)]
        public strange.extensions.context.api.IContext m_context { get; set; }
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject]
        public IRegistAwardDataModel m_registModel { get; set; }
        [Inject]
        public ISignAwardDataModel m_signModel { get; set; }
        #endregion

        public GameObject goGratisState;
        public GameObject goKegiatanState;
        public GameObject goTugasHarianState;
        public GameObject goRegisterState;
        public GameObject goLoginAwardRedPoint;
        public GameObject goActivityRedPoint;
        public GameObject goActivityNew;
        public GameObject goSignInRedPoint;
        public GameObject goRegisterRedPoint;
        public GameObject goSignInButton;
        public GameObject goRegisterButton;
        /// <summary>
        /// Timer key: CountDown registers with this string and OnDestroy unregisters with it, so
        /// both must use the same value.
        /// </summary>
        string m_chestLoginAwardKey = "CountDownInChestList";

        /// <summary>
        /// Tracks the last animation state sent, so that only changes are dispatched.
        /// </summary>
        bool isChestOpen = false;



        /// <summary>
        /// Event name sent on the view's own dispatcher by OnClickLoginAwardBtn, with the stored
        /// countdown seconds as its payload.
        /// </summary>
        internal string viewClickLoginAward = "viewClickLoginAward";

        protected override void Start()
        {
            base.Start();            

            // The login-award time request is sent before the list is built; the list uses
            // whatever countdown is stored at that moment.
            GetLoginAwardState();
            OnEnter();            
        }

        public void OnEnter()
        {
            // The list is filled before the animation starts, so labels and dots are already set
            // when the list appears.
            InitChestList();
            PlayOpenAni();
        }

        public void PlayOpenAni()
        {
            // A missing Animation component or a missing clip returns quietly, so the list still
            // shows without an animation.
            Animation ani = GetComponent<Animation>();
            if (null == ani)
            {
                return;
            }
            string aniName = "List_Appear";
            AnimationClip clip = ani.GetClip(aniName);
            if (null == clip)
            {
                return;
            }
            ani.Play(aniName);
        }

        public void InitChestList()
        {
            //注册奖励
            bool isHasAward = m_registModel.GetAwardDay() != 0;
            // A nonzero award day means a register award exists, and the register button then
            // replaces the sign-in button; in that branch isSignInAwardReady keeps its previous
            // value.
            bool isAward = m_registModel.isAward();
            if (isHasAward)
            {
                ChestItemData.isHasRegisterAward = true;
                ChestItemData.isRegisterAwardReady = isAward;
                goSignInButton.SetActive(false);
                goRegisterButton.SetActive(true);
            }
            else
            {
                ChestItemData.isHasRegisterAward = false;
                ChestItemData.isRegisterAwardReady = false;
                goSignInButton.SetActive(true);
                goRegisterButton.SetActive(false);
                // An isAward of 0 counts as ready to claim; any other value counts as not ready.
                if (m_signModel.GetSignAwardData().isAward == 0)
                    ChestItemData.isSignInAwardReady = true;
                else
                    ChestItemData.isSignInAwardReady = false;
            }


            //每日登录奖励
            if (ChestItemData.isLoginAwardEnd)
            {
                // Once the login award is over, the label offers a check instead of a claim and
                // the red dot is hidden.
                goGratisState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
                ShowLoginAwardRedPoint(false);
            }
            else
            {
                // A ready award shows the claim text; otherwise the stored seconds start the
                // timer, which then overwrites this label on each tick.
                if (ChestItemData.isLoginAwardReady)
                {
                    goGratisState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
                }
                else
                {
                    // A stored value of -1 starts no timer.
                    CountDown(ChestItemData.LoginAwardCountDownTimeBackGround);
                }
                ShowLoginAwardRedPoint(ChestItemData.isLoginAwardReady);
            }

            //玩过送活动
            if (ChestItemData.isActivityAwardReady)
            {
                // Only the ready case touches the activity dot, so when no award is ready the dot
                // keeps whatever state it already had.
                ShowActivityRedPoint(true);
                goKegiatanState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
            }
            else
            {
                goKegiatanState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
            }
            if (ChestItemData.isHasNewActivity)
            {
                // The "new" badge follows isHasNewActivity on its own, separate from the activity
                // red dot.
                goActivityNew.SetActive(true);
            }
            else
            {
                goActivityNew.SetActive(false);
            }



            //签到，每日任务
            if (ChestItemData.isSignInAwardReady)
            {
                // The sign-in label and its red dot both follow isSignInAwardReady, which was set
                // above when no register award exists.
                goTugasHarianState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
            }
            else
            {
                goTugasHarianState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
            }
            ShowSignInRedPoint(ChestItemData.isSignInAwardReady);

            //新手礼
            if (ChestItemData.isRegisterAwardReady)
            {
                goRegisterState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
            }
            else
            {
                goRegisterState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToCheck");
            }
            // The register label reads ClickToCheck either way, so readiness shows only through
            // this red dot.
            ShowRegistAwardRedPoint(ChestItemData.isRegisterAwardReady);
        }

        //每日登录奖励开启
        public void OnClickLoginAwardBtn()
        {
            // The current remaining seconds go with the event; after that, the login award dialog
            // opens and this list closes.
            dispatcher.Dispatch(viewClickLoginAward, ChestItemData.LoginAwardCountDownTimeBackGround);
            m_manager.OpenView(PoolViewType.LoginAward_View);
            ClosePanel();
        }
        //设置每日领取奖励的状态
        public void GetLoginAwardState()
        {
            m_globalDispatcher.Dispatch(ChestEvent.CMD_REQUEST_LOGIN_AWARD_TIME);
        }
        //设置每日登录奖励红点是否显示
        public void ShowLoginAwardRedPoint(bool isShow)
        {
            // With no dot object, the method logs and returns before the chest animation state is
            // updated.
            if (null == goLoginAwardRedPoint)
            {
                TFDebugLog.Error("ChestBtnView:ShowLoginAwardRedPoint,goLoginAwardRedPoint is null");
                return;
            }
            //这里判断是为了包厢开启的动画播放一次
            if (goLoginAwardRedPoint.activeSelf != isShow)
            {
                // The call comes before SetActive, but UpdateChestBoxAniState reads only the
                // ChestItemData flags, not the dot states, so the order does not change its
                // result.
                UpdateChestBoxAniState(isShow);
            }
            goLoginAwardRedPoint.SetActive(isShow);
        }



        //奖励活动中心开启
        public void OnClickRegisterAwardBtn()
        {
            // Every click handler follows the same pattern: open the target pooled view, then
            // close this list.
            m_manager.OpenView(PoolViewType.RegisterAward_View);
            ClosePanel();
        }
        //设置新手礼包奖励红点是否显示
        public void ShowRegistAwardRedPoint(bool isShow)
        {
            if (null == goRegisterRedPoint)
            {
                TFDebugLog.Error("ChestBtnView:ShowRegistAwardRedPoint,goRegisterRedPoint is null");
                return;
            }
            //这里判断是为了包厢开启的动画播放一次
            if (goRegisterRedPoint.activeSelf != isShow)
            {
                UpdateChestBoxAniState(isShow);
            }
            goRegisterRedPoint.SetActive(isShow);
        }



        //游戏中心开启
        public void OnClickActivityCenterBtn()
        {
            // Opens the activity center and closes this list.
            m_manager.OpenView(PoolViewType.Activity_View);
            ClosePanel();
        }
        // 设置中心游戏中心红点显示
        public void ShowActivityRedPoint(bool isShow)
        {
            if (null == goActivityRedPoint)
            {
                TFDebugLog.Error("ChestBtnView:ShowActivityRedPoint,goActivityRedPoint is null");
                return;
            }
            // Unlike the other red dots, SetActive here runs only when the state changes.
            if (goActivityRedPoint.activeSelf != isShow)
            {
                UpdateChestBoxAniState(isShow);
                goActivityRedPoint.SetActive(isShow);
            }
        }



        //签到复活开启
        public void OnClickSignInBtn()
        {
            // Opens the sign-in view and closes this list.
            m_manager.OpenView(PoolViewType.SignAward_View);
            ClosePanel();
        }
        // 设置中心签到复活红点显示
        public void ShowSignInRedPoint(bool isShow)
        {
            if (null == goSignInRedPoint)
            {
                TFDebugLog.Error("ChestBtnView:ShowSignInRedPoint,goSignInRedPoint is null");
                return;
            }
            // Same pattern as the login dot: the animation update runs only on a change, and
            // SetActive runs every time.
            if (goSignInRedPoint.activeSelf != isShow)
            {
                UpdateChestBoxAniState(isShow);
            }
            goSignInRedPoint.SetActive(isShow);
        }


        //更新menu界面中chest动画的播放状态
        public void UpdateChestBoxAniState(bool isShow)
        {
            // The chest stays open while any reward is ready and closes when none is; the flag is
            // flipped and sent only on a change.
            if (ChestItemData.isRegisterAwardReady ||
                ChestItemData.isLoginAwardReady ||
                ChestItemData.isActivityAwardReady ||
                ChestItemData.isSignInAwardReady)
            {
                if (!isChestOpen)
                {
                    // Inside this guard the flag is always false, so flipping it here is the same
                    // as setting it to true.
                    isChestOpen = !isChestOpen;
                    m_globalDispatcher.Dispatch(ChestEvent.CMD_UPDATE_CHEST_BOX_ANI_STATE, isChestOpen);
                }
            }
            else
            {
                if (isChestOpen)
                {
                    isChestOpen = !isChestOpen;
                    m_globalDispatcher.Dispatch(ChestEvent.CMD_UPDATE_CHEST_BOX_ANI_STATE, isChestOpen);
                }
            }
        }

        #region 每日登录奖励时间
        /// <summary>
        /// Takes the elapsed seconds off the stored time and clamps at 0, e.g. 300 - 120 = 180.
        /// Does nothing if no time is stored.
        /// </summary>
        public void UpdateLoginAwardCountDown(int deltaTime)
        {
            // The stored value is the one the timer is decrementing; a value of 0 or below means
            // no countdown is running, so nothing is restarted.
            int totalDownTime = ChestItemData.LoginAwardCountDownTimeBackGround;
            if (totalDownTime <= 0)
            {
                return;
            }
            int countDownTime = totalDownTime - deltaTime > 0 ? (totalDownTime - deltaTime) : 0;
            // A result clamped to 0 still passes CountDown's guard, because only negative values
            // are rejected there.
            CountDown(countDownTime);
        }

        public void CountDown(int totalCountDowmTime)
        {
            // Negative values return before anything is stored, so ChestItemData keeps its old
            // countdown and no timer is registered.
            if (totalCountDowmTime < 0)
                return;

            // The start value is stored first, because every tick decrements ChestItemData and not
            // a local copy.
            ChestItemData.LoginAwardCountDownTimeBackGround = totalCountDowmTime;
            // Registering under one fixed key shares a single timer slot; each tick then lowers
            // the stored seconds.
            TimerManager.Instance.Register(m_chestLoginAwardKey, totalCountDowmTime, 1, LoginAwardCountDownInterval, LoginAwardCountDownEnd);
        }
        private void LoginAwardCountDownInterval(int i)
        {
            // The guard protects only the label; the stored seconds still drop on each tick even
            // when the label is gone.
            if (null != goGratisState && null != goGratisState.GetComponent<Text>())
            {
                // The label is written before the decrement, so it shows the remaining time
                // including the current second.
                goGratisState.GetComponent<Text>().text = FormatUtility.GetHourMinuteSecondString(ChestItemData.LoginAwardCountDownTimeBackGround);
            }

            // For example, a start of 3 shows 3, 2 and 1 on the label while the stored value falls
            // to 0.
            ChestItemData.LoginAwardCountDownTimeBackGround -= 1;
        }

        private void LoginAwardCountDownEnd()
        {
            // The flag is set first, so the animation state counts the login award as ready.
            ChestItemData.isLoginAwardReady = true;
            UpdateChestBoxAniState(true);
            // The stored time is forced to 0, so the value saved below is 0 however many ticks
            // actually ran.
            ChestItemData.LoginAwardCountDownTimeBackGround = 0;
            goGratisState.GetComponent<Text>().text = Language.Instance.getStringWithKey("ChestItemState.ClickToGetAward");
            //保存到计时器
            LoginAwardSaveTime();
        }

        public void LoginAwardSaveTime()
        {
            // The stored seconds are sent on the global dispatcher; after LoginAwardCountDownEnd
            // this is 0.
            m_globalDispatcher.Dispatch(LoginAwardEvent.CMD_LOGIN_AWAR_SAVE_TIME, ChestItemData.LoginAwardCountDownTimeBackGround);
        }

        #endregion

        public void ClosePanel()
        {
            // Closes this list's own pooled view; the click handlers call this after opening their
            // target view.
            m_manager.CloseView(PoolViewType.ChestList_View);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The timer is unregistered and the shared static state is reset, so a new view starts
            // from defaults.
            TimerManager.Instance.UnRegister(m_chestLoginAwardKey);
            ChestItemData.Reset();
        }

    }
