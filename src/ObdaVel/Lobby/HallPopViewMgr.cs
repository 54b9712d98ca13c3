/*
 * Queues the lobby's start-up pop-ups and shows them one at a time. init binds the dispatcher once
 * and waits for EVENT_SHOW_HALL_POP_VIEW. On that event the four checks mark each view Ready or
 * Finished, and each check calls checkNextPopView, so a ready view can open before later checks
 * have run. Opening a view sets m_isShowing, and dialoExitCallBack clears it when the view closes,
 * which drives the next check. A 5-second expire timer switches the queue to first-ready order.
 * Once every view is Finished, EVENT_HALL_POPVIEW_ALL_FINISHED is dispatched.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Http;
using strange.extensions.dispatcher.eventdispatcher.api;
using Obdavel.Lobby;
using DG.Tweening;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Shows lobby pop-ups one at a time in PopViewId order. After a timeout it shows whichever is
    /// ready first.
    /// </summary>
    public class HallPopViewMgr : IHallPopViewMgr
	{
		
		/// <summary>
		/// Read by checkNextPopView, which shows nothing unless the current scene is the lobby.
		/// </summary>
		[Inject]
		public ObdaVel.Public.ISceneStatus m_sceneStatus { get; set;}
        
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IRegistAwardDataModel m_registModel { get; set; }

        [Inject]
        public ISignAwardDataModel m_signModel { get; set; }

        /// <summary>
        /// Assigned in init and used both to listen for the show trigger and to report that all
        /// views are finished.
        /// </summary>
        public IEventDispatcher dispatcher;

        /// <summary>
        /// Holds one state per pop-up id, Waiting, Ready or Finished. clear rebuilds it, and
        /// showPopView sets an entry to Finished before opening that view.
        /// </summary>
        Dictionary<PopViewId,PopViewState> m_viewsState = new Dictionary<PopViewId, PopViewState>();

        /// <summary>
        /// The last view whose close was handled. Starts as PopView_Bott and is compared in
        /// dialoExitCallBack so a repeated close is dropped.
        /// </summary>
        PopViewId m_curShowView;
        /// <summary>
        /// Cursor for ordered mode. It only moves forward, past the shown view or past Finished
        /// views.
        /// </summary>
        PopViewId m_nextShowView;
        
        /// <summary>
        /// True while a view is open. Every check returns early while it is set, so views never
        /// stack.
        /// </summary>
        bool m_isShowing;
        float m_expireTime;
        /// <summary>
        /// Set by the expire timer's finish callback and cleared only by clear. Once set, the queue
        /// stays in first-ready order.
        /// </summary>
        bool m_bExpired;
        /// <summary>
        /// Set by the registration or sign-in check. Read only when the activity view is picked.
        /// </summary>
        bool isFirstLoginOfDay;
        bool isInit;
        /// <summary>
        /// Award day from the registration model. The sign-in check and the activity view both read
        /// it, so the registration check must run first.
        /// </summary>
        int registAwardDay = 0;
        
        /// <summary>
        /// Returns every field to its start value and detaches the listener and timer. After this
        /// the manager needs init before it reacts again.
        /// </summary>
        public void clear()
        {
            m_curShowView = PopViewId.PopView_Bott;
            m_nextShowView = PopViewId.PopView_RegisterPacks;
            m_isShowing = false;
            m_expireTime = 0;
            m_bExpired = false;
            isInit = false;      
            registAwardDay = 0;
            m_viewsState.Clear();
            // Every id from PopView_RegisterPacks up to PopView_Count starts as Waiting until its
            // check reports in.
            for(PopViewId i = PopViewId.PopView_RegisterPacks; i < PopViewId.PopView_Count; i++)
            {
                m_viewsState.Add(i,PopViewState.State_Waiting);
            }
            
            stopTimer();
            removeEvent();
        }
        
        /// <summary>
        /// The guard makes repeated calls harmless. isInit is set after clear because clear resets
        /// it. addEvent comes after clear because clear removes the listener.
        /// </summary>
        public void init(IEventDispatcher disp)
        {
            if (isInit)
            {
                return;
            }

            dispatcher = disp;
            clear();
            isInit = true;

            addEvent();
        }

        void setViewState(PopViewId id, PopViewState state)
        {
            // Relies on ids being contiguous from 0, so an id at or above the count is ignored.
            if((int)id < m_viewsState.Count)
            {
                m_viewsState[id] = state;
            }
        }
        
        void checkNextPopView()
        {
            if (m_sceneStatus.CurrentScene != ObdaVel.Public.SceneType.SCENE_LOBBY)
            {
                return;
            }
            if (m_isShowing)
            {
                return;
            }
            
            // This dispatch happens on every check after completion, not just the first.
            if (isAllViewFinished())
            {
                dispatcher.Dispatch(ObdaVel.Main.HallPopViewMgrEvent.EVENT_HALL_POPVIEW_ALL_FINISHED);
                return;
            }
            
            if (m_bExpired)
            {
                //超时显示当前可用popview中第一个显示，
                //优先级大于策划指定的顺序
                foreach (KeyValuePair<PopViewId,PopViewState> item in m_viewsState)
                {
                    PopViewId id = item.Key;
                    PopViewState state = m_viewsState[id];
                    if (state == PopViewState.State_Ready)
                    {
                        showPopView(id);
                        break;
                    }
                }
            }
            else
            {
                // A cursor outside the id range means the ordered walk is over, so completion is
                // reported.
                if (((int)m_nextShowView < 0) || ((int)m_nextShowView >= (int)PopViewId.PopView_Count))
                {
					dispatcher.Dispatch(ObdaVel.Main.HallPopViewMgrEvent.EVENT_HALL_POPVIEW_ALL_FINISHED);
                    return;
                }
                // In ordered mode a Waiting view blocks everything after it, and Finished views
                // are skipped.
                for (; (int) m_nextShowView < (int) PopViewId.PopView_Count;)
                {
                    // Example: RegisterPacks is Finished and Register is Ready. The loop steps
                    // past RegisterPacks, shows Register, and leaves the cursor on the next id.
                    PopViewState state = m_viewsState[m_nextShowView];
                    if (state == PopViewState.State_Ready)
                    {
                        showPopView(m_nextShowView);
                        m_nextShowView++;
                        break;
                    }
                    else if (state == PopViewState.State_Waiting)
                    {
                        return;
                    }
                    else
                    {
                        m_nextShowView++;
                    }
                }
            }
        }

        void startTimer(float interval)
        {
            // Stores the deadline that applicationWillEnterForeground compares against.
            m_expireTime = DateTime.Now.Second + interval;
            // The tick callback runs one check and then unregisters the timer. The finish callback
            // sets expired mode. Both use the same name as stopTimer.
            TimerManager.Instance.Register("Hall_PopView_Expire_Timer", -1, interval,
                delta =>
                {
                    checkNextPopView();
                    stopTimer();
                }, hallPopViewExpireTimerFinish);
        }
        
        void hallPopViewExpireTimerFinish()
        {
            m_bExpired = true;

            TimerManager.Instance.UnRegister("Hall_PopView_Expire_Timer");
        }
        
        void stopTimer()
        {
            TimerManager.Instance.UnRegister("Hall_PopView_Expire_Timer");
        }

        /// <summary>
        /// Stops at the first view that is not Finished. An empty map counts as finished.
        /// </summary>
        bool isAllViewFinished()
        {
            bool isFinished = true;
            foreach (KeyValuePair<PopViewId,PopViewState> item in m_viewsState)
            {
                PopViewId id = item.Key;
                PopViewState state = m_viewsState[id];
                if (state != PopViewState.State_Finished)
                {
                    isFinished = false;
                    break;
                }
            }

            return isFinished;
        }

        /// <summary>
        /// Once no view is Waiting, the expire timer is cancelled, because the ordered walk can no
        /// longer be blocked.
        /// </summary>
        void checkViewsWaitingState()
        {
            bool allInited = true;
            foreach (KeyValuePair<PopViewId,PopViewState> item in m_viewsState)
            {
                PopViewId id = item.Key;
                PopViewState state = m_viewsState[id];
                if (state == PopViewState.State_Waiting)
                {
                    allInited = false;
                    break;
                }
            }

            if (allInited)
            {
                stopTimer();
            }
        }

        void showPopView(PopViewId id)
        {
            // Marked Finished before opening so a later check cannot show it again.
            setViewState(id, PopViewState.State_Finished);

            // Each shown case hands the pool its close callback so closing the dialog resumes the
            // queue. An id with no case is only marked Finished.
            switch (id)
            {
                case PopViewId.PopView_Sign:
                    {
                        m_manager.OpenView(PoolViewType.SignAward_View);
                        m_manager.dialoExitCallBack = dialoExitCallBack;
                        m_isShowing = true;
                        break;
                    }
                case PopViewId.PopView_Register:
                    {
                        m_manager.OpenView(PoolViewType.RegisterAward_View);
                        m_manager.dialoExitCallBack = dialoExitCallBack; 
                        m_isShowing = true;
                        break;
                    }
                case PopViewId.PopView_ActivityCenter:
                    {
                        // On registration day 1, or when this is not the first login of the day,
                        // the activity view is skipped. Its close callback is deferred by a short
                        // tween so the queue advances outside this call.
                        if (registAwardDay == 1 || !isFirstLoginOfDay)
                        {
                            DOTween.Sequence().AppendInterval(0.01f).AppendCallback(() => {
                                dialoExitCallBack(PoolViewType.Activity_View);
                            });
                        }
                        else
                        {
                            m_manager.OpenView(PoolViewType.Activity_View);
                            m_manager.dialoExitCallBack = dialoExitCallBack;
                            m_isShowing = true;
                        }
                        break;
                    }
                case PopViewId.PopView_RegisterPacks:
                    {
                        // This view is loaded as a prefab and not through the dialog pool. The
                        // close callback goes through its RegistPacksView component, and only when
                        // the prefab loaded.
                        UnityEngine.GameObject dObj = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.RegistPacks_Name, PrefabName.RegistPacks_Path, ResourceType.Dynamic, true);
                        if (null != dObj)
                        {
                            RegistPacksView closeView = dObj.GetComponent<RegistPacksView>();
                            closeView.dialoExitCallBack = dialoExitCallBack;
                        }
                        m_isShowing = true;
                        break;
                    }
                default: {
						break;
					}
            }
        }

        void applicationDidEnterBackground()
        {
            
        }

        /// <summary>
        /// On return to the foreground with views left and expired mode not yet on, a 0.3-second
        /// timer is started so its tick runs a check soon.
        /// </summary>
        void applicationWillEnterForeground()
        {
            if (isAllViewFinished())
            {
                return;
            }
            int curSeconds = DateTime.Now.Second;
            if (curSeconds > m_expireTime)
            {
                if (!m_bExpired)
                {
                    stopTimer();
                    startTimer(0.3f);
                }
            }
        }
        
        /// <summary>
        /// Maps the closed dialog type back to its pop-up id. Unmapped types keep PopView_Bott.
        /// </summary>
        void dialoExitCallBack(PoolViewType type)
        {
            PopViewId id = PopViewId.PopView_Bott;
            
            switch(type)
            {
                case PoolViewType.RegisterPacks_View:
                {
                    id = PopViewId.PopView_RegisterPacks;
                    break;
                }
                case PoolViewType.RegisterAward_View:
                {
                    id = PopViewId.PopView_Register;
                    break;
                }
                case PoolViewType.SignAward_View:
                {
					id = PopViewId.PopView_Sign;
					break;
				}
                case PoolViewType.Activity_View:
                {
					id = PopViewId.PopView_ActivityCenter;
					break;
                }
                default: {
						break;
					}
            }
            
            PopViewState state;
            // Close callbacks for views not yet shown are ignored.
            if (m_viewsState.TryGetValue(id, out state))
            {
                if (state != PopViewState.State_Finished)
                {
                    return;
                }
            }
            
            // Repeated close callbacks for the same view are ignored.
            if (m_curShowView == id)
            {
                 return;
            }
            
            // m_isShowing must be cleared before checkNextPopView, which would otherwise return
            // without showing anything.
            m_curShowView = id;
            m_isShowing = false;
            // A close can be the last event, so the timer is re-checked here too.
            checkViewsWaitingState();
            checkNextPopView();
        }

        private void addEvent()
        {
            // onCheckPopView removes this listener itself, so the trigger is handled once per
            // init.
            dispatcher.AddListener(ObdaVel.Main.LobbyEvent.EVENT_SHOW_HALL_POP_VIEW, onCheckPopView);
        }

        private void removeEvent()
        {
            dispatcher.RemoveListener(ObdaVel.Main.LobbyEvent.EVENT_SHOW_HALL_POP_VIEW, onCheckPopView);
        }
        
        private void onCheckPopView()
        {
            // The listener is removed first so the checks run once per init.
            removeEvent();
            // Registration packs are checked first, so a Ready packs view can open at once. The
            // registration award is checked before sign-in because the sign-in check reads
            // registAwardDay.
            onCheckRegistPacksInfo();
            onCheckRegistAwardInfo();
            onCheckSignAwardInfo();
            onCheckActivityCenter();
            
            // If some view is still Waiting after 5 seconds, the queue switches to first-ready
            // order.
            startTimer(5.0f);
        }
        
        private void onCheckRegistPacksInfo()
        {
            PopViewState state = PopViewState.State_Finished;
            // Ready only when the game config flag is set. Otherwise the packs view is Finished
            // straight away.
            if(GameCfg.GameCfgMgr.GetInstance().IsRegistPacks)
            {
                state = PopViewState.State_Ready;
            }
            setViewState(PopViewId.PopView_RegisterPacks, state);
            checkViewsWaitingState();
            checkNextPopView();
        }

        private void onCheckRegistAwardInfo()
        {
            PopViewState state = PopViewState.State_Waiting;
            registAwardDay = m_registModel.GetAwardDay();
            // Day 0 means no registration award. When a registration award applies, the sign-in
            // view is finished so both do not show.
            if (0 == registAwardDay)
            {
                state = PopViewState.State_Finished;
            }
            else if (0 != registAwardDay && m_registModel.isAward())
            {
                state = PopViewState.State_Ready;
                setViewState(PopViewId.PopView_Sign, PopViewState.State_Finished);
            }
            else
            {
                state = PopViewState.State_Finished;
                setViewState(PopViewId.PopView_Sign, PopViewState.State_Finished);
            }

            if (0 != registAwardDay)
            {
                // Any entry equal to 1 in the model's award counts marks this as the first login
                // of the day. Entries are never cleared back.
                List<int> awardCount = m_registModel.AwardCount();
                for (int index = 0; index < awardCount.Count; index++)
                {
                    if (1 == awardCount[index])
                    {
                        isFirstLoginOfDay = true;
                    }
                }
            }
            
            setViewState(PopViewId.PopView_Register, state);
            checkViewsWaitingState();
            checkNextPopView();
        }

        private void onCheckSignAwardInfo()
        {
            Obdavel.Lobby.SignAwardInfo signInfo = m_signModel.GetSignAwardData();
            int isAward = signInfo.isAward;
            // isAward 0 means sign-in is not yet claimed, so the view is ready unless a registration award applies.
            PopViewState state = (isAward == 0 && 0 == registAwardDay) ? PopViewState.State_Ready : PopViewState.State_Finished;
            setViewState(PopViewId.PopView_Sign, state);
            // The day is read again from the model, not from the field, so this agrees with the
            // registration check as long as the model's value is unchanged.
            int day = m_registModel.GetAwardDay();
            if (day == 0 && isAward == 0)
            {
                isFirstLoginOfDay = true;
            }

            checkViewsWaitingState();
            checkNextPopView();
        }

        /// <summary>
        /// The activity center always reports Ready. Whether it really opens is decided in
        /// showPopView from registAwardDay and isFirstLoginOfDay.
        /// </summary>
        private void onCheckActivityCenter()
        {
            PopViewState state = PopViewState.State_Ready;
            setViewState(PopViewId.PopView_ActivityCenter, state);
            checkViewsWaitingState();
            checkNextPopView();
        }
    }
}
