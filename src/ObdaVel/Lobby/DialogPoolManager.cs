/*
 * Manages the popup dialogs of the lobby and table scenes: it registers each dialog prefab with
 * PathologicalGames spawn pools, tracks which dialog types are open, and on request spawns or
 * loads a view and later despawns or unloads it. InitHall or InitRummy, each running InitCommon
 * (which resets the open flags through InitPanelState), must run before OpenView, because OpenView
 * only handles types that have a slot in m_arrViews. OpenView checks the scene load state and the
 * open-flag table, tries a pool spawn, falls back to a direct load, enables the view scripts,
 * plays the appear clip, calls the Lua OnOpen hook and dispatches an open event. CloseView clears
 * the flag and dispatches a close event, then _Despawn runs shutdown hooks, optionally waits for
 * the close clip, returns the view to the pool or unloads it, and calls dialoExitCallBack.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Public;
using strange.extensions.context.api;
using ObdaVel.Main;
using ObdaVel.LoadRes;
using Gaple;
using ObdaVel.Utils;
using DG.Tweening;
namespace ObdaVel.Lobby
{
    //大厅弹窗界面池管理
    public class DialogPoolManager : IDialogPoolManager
    {
        /// <summary>
        /// Keys used to find the two SpawnPools in PoolManager.Pools; when no pool is registered
        /// under a key, the Init methods skip it and _GetPool returns null.
        /// </summary>
        private static string LobbyPoolName = "LobbyPoolManager";
        private static string RummyPoolName = "RummyPoolManager";
#pragma warning disable 169
        /// <summary>
        /// Stored by Init but not read anywhere in this class, hence the suppressed unused-field
        /// warning.
        /// </summary>
        private UIPanelConfigDictionnary m_configOfView;
#pragma warning restore 169
        /// <summary>
        /// Injected by the Strange IoC container; CurrentScene drives preload decisions and pool
        /// choice, and SceneSwitchComplete gates OpenView.
        /// </summary>
        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }
        //大厅弹框UIId，UI界面，obj的字典
        public Dictionary<int, GameObject> m_arrViews = new Dictionary<int, GameObject>();
        //对象池内，各个界面是否处于打开状态的字典
        private Dictionary<PoolViewType, bool> m_dicPanelState = new Dictionary<PoolViewType, bool>();
        /// <summary>
        /// Receives EVENT_OPEN_VIEW and EVENT_CLOSE_VIEW, each with an object[] payload of { type,
        /// view }, where the view is null on a failed open.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set;}
        /// <summary>
        /// Called with the closed type once its view has been despawned or unloaded, either at once
        /// or after the close clip's length; when null, no callback is made.
        /// </summary>
        public DialogExitCallBack dialoExitCallBack { set; get; }

        //初始化
        public void Init(UIPanelConfigDictionnary config)
        {
            m_configOfView = config;
        }
        //初始化对象池界面打开状态字典
        public void InitPanelState()
        {
            if (m_dicPanelState == null)
            {
                m_dicPanelState = new Dictionary<PoolViewType, bool>();
            }
            // Clearing before refilling is required because Dictionary.Add throws on a duplicate
            // key, so a second init without it would fail at the first type.
            m_dicPanelState.Clear();
            // The state table spans Common_Start up to Table_End, so every pooled view type starts
            // closed; a type outside this range has no entry.
            for (PoolViewType _type = PoolViewType.Common_Start; _type < PoolViewType.Table_End; _type++)
            {
                // Incrementing the enum visits every integer between the bounds, so values lying
                // between the named ranges also receive a closed flag.
                m_dicPanelState.Add(_type, false);
            }
        }
        //初始化对象池单个界面
        public void InitPoolAtom(UIPanelInfo info, SpawnPool pool)
        {
            // Each guard logs and returns without touching the pool or m_arrViews, so the rejected
            // info never gets a slot.
            if (info == null)
            {
                TFDebugLog.Error("ObdaVel.Lobby.DialogPoolManager.InitPoolAtom info == null");
                return;
            }

            if (pool == null)
            {
                TFDebugLog.Error("ObdaVel.Lobby.DialogPoolManager.InitPoolAtom.pool == null");
                return;
            }

            // Both parts are needed because the lookup key is built from the path, a "/" separator
            // and the name.
            if (string.IsNullOrEmpty(info.m_strPath) || string.IsNullOrEmpty(info.m_strName))
            {
                TFDebugLog.Error("System.String.IsNullOrEmpty uiid:", info.m_UIID);
                return;
            }
            GameObject _prefab = null;
            string sPath = StringBuilderHelper.GetPathString(info.m_strPath, "/", info.m_strName);
            // If the prefab cannot be resolved, the info is skipped without a log and gets no
            // slot, so a later OpenView for its id fails.
            bool _isPrefObj = LoadResourceMgr.Instance.TryGetPrefabObj(sPath, out _prefab);
            if (_isPrefObj && _prefab != null)
            {
                PrefabPool prefabPool = new PrefabPool(_prefab.transform);
                // With instances limited to one, a spawn requested while that instance is active
                // can come back null, which _Sapwn logs and treats as a miss.
                prefabPool.limitInstances = true;
                prefabPool.limitAmount = 1;
                // Limited to one instance, so each dialog is a single reused object; only UI ids
                // above 11 are instantiated ahead of use.
                prefabPool.preloadAmount = info.m_UIID>11 ? 1 : 0;
                // The same prefab may be registered again, so the pool is only created when its
                // name is new.
                if (!pool.prefabPools.ContainsKey(info.m_strName))
                {
                    pool._perPrefabPoolOptions.Add(prefabPool);
                    pool.CreatePrefabPool(prefabPool);
                }
                // A null slot marks the view as known but not yet spawned; OpenView fails for ids
                // with no slot.
                if (!m_arrViews.ContainsKey(info.m_UIID))
                    m_arrViews.Add(info.m_UIID, null);
            }
        }
        //初始化对象池集合界面的界面
        public void InitPool(List<UIPanelInfo> prefabNamelist, SpawnPool pool)
        {
            // A null list or pool aborts the whole batch, while a bad entry inside the list is
            // logged and skipped by InitPoolAtom without stopping the loop.
            if (prefabNamelist == null)
            {
                TFDebugLog.Error("ObdaVel.Lobby.DialogPoolManager.InitPool.prefabNamelist == null");
                return;
            }

            if (pool == null)
            {
                TFDebugLog.Error("ObdaVel.Lobby.DialogPoolManager.InitPool.pool == null");
                return;
            }
            // Entries are processed in list order; a later entry with an already registered name
            // only adds its UI id slot.
            foreach (var info in prefabNamelist)
            {
                InitPoolAtom(info, pool);
            }
        }
        //初始化公共界面配置
        public void InitCommon()
        {
            // Resets every open flag to false, so any dialog still on screen will be treated as
            // closed.
            InitPanelState();
            // TryGetValue leaves the out value null when the pool is missing, so in a scene with
            // one pool the common views are registered in that pool only.
            SpawnPool lobbyPool = null;
            PoolManager.Pools.TryGetValue(LobbyPoolName, out lobbyPool);
            SpawnPool rummyPool = null;
            PoolManager.Pools.TryGetValue(RummyPoolName, out rummyPool);

            // Covers Common_Start up to but not including Common_End; the hall and table loops
            // reuse this part through InitCommon.
            for (PoolViewType _type = PoolViewType.Common_Start; _type < PoolViewType.Common_End; _type++)
            {
                // Types with no case in the two lookups give an empty name and path, and such a
                // type is skipped only when the joined result is empty.
                string sPath = StringBuilderHelper.GetPathString(_GetPathByType(_type), _GetNameByType(_type));
                if (string.IsNullOrEmpty(sPath))
                    continue;
                // The slot is added before the prefab is resolved, so a type whose prefab is not
                // found still has a null slot, and OpenView will then load it directly instead of
                // failing.
                if (!m_arrViews.ContainsKey((int)_type))
                    m_arrViews.Add((int)_type, null);

                //prefab创建
                GameObject _prefab = null;
                // Success needs both the true return and a non-null object; otherwise the type
                // keeps its null slot and no pool is created for it.
                bool _isPrefObj = LoadResourceMgr.Instance.TryGetPrefabObj(sPath, out _prefab);
                if (_isPrefObj && _prefab != null)
                {
                    // Scripts on the prefab asset are switched off so preloaded copies stay inert
                    // until OpenView re-enables them.
                    SetScriptState(_prefab, false);
                    PrefabPool prefabPool = new PrefabPool(_prefab.transform);
                    prefabPool.limitInstances = true;
                    prefabPool.limitAmount = 1;
                    // Views after Common_PreInstantiate are preloaded, except in the rummy guidance
                    // scene where nothing is preloaded.
                    prefabPool.preloadAmount = _type > PoolViewType.Common_PreInstantiate && m_sceneStatus.CurrentScene!= SceneType.SCENE_RUMMY_GUIDANCE ? 1 : 0;
                    // The same common prefab is registered in both the lobby and the rummy pools,
                    // so either scene can spawn it.
                    if (lobbyPool != null && !lobbyPool.prefabPools.ContainsKey(_GetNameByType(_type)))
                    {
                        // The options list and the created pool are updated together, and only
                        // when the lobby pool has no pool under this name yet.
                        lobbyPool._perPrefabPoolOptions.Add(prefabPool);
                        lobbyPool.CreatePrefabPool(prefabPool);
                    }
                    if (rummyPool != null && !rummyPool.prefabPools.ContainsKey(_GetNameByType(_type)))
                    {
                        // The rummy pool gets its own PrefabPool object wrapping the same prefab
                        // transform, with the same one-instance limit and the same preload count
                        // as the lobby copy.
                        PrefabPool rummyPrefabPool = new PrefabPool(_prefab.transform);
                        rummyPrefabPool.limitInstances = true;
                        rummyPrefabPool.limitAmount = 1;
                        rummyPrefabPool.preloadAmount = prefabPool.preloadAmount;
                        rummyPool._perPrefabPoolOptions.Add(rummyPrefabPool);
                        rummyPool.CreatePrefabPool(rummyPrefabPool);
                    }
                }
            }
        }
        //初始化大厅弹窗配置
        public void InitHall()
        {
            // Common dialogs are set up first; this also clears all open flags.
            InitCommon();
            // Hall views are registered only in the lobby pool; when it is missing, hall types get
            // no slots and OpenView logs an error for them.
            SpawnPool pool = null;
            if (PoolManager.Pools.TryGetValue(LobbyPoolName, out pool))
            {
                //初始化大厅子界面
                for (PoolViewType _type = PoolViewType.Hall_Start; _type < PoolViewType.Hall_End; _type++)
                {
                    string sPath = StringBuilderHelper.GetPathString(_GetPathByType(_type), _GetNameByType(_type));
                    if (string.IsNullOrEmpty(sPath))
                        continue;
                    if (!m_arrViews.ContainsKey((int)_type))
                        m_arrViews.Add((int)_type, null);

                    //prefab创建
                    GameObject _prefab = null;
                    bool _isPrefObj = LoadResourceMgr.Instance.TryGetPrefabObj(sPath, out _prefab);
                    if (_isPrefObj && _prefab != null)
                    {
                        // As for common views, scripts on the asset are disabled so pooled copies
                        // stay inert until they are opened.
                        SetScriptState(_prefab, false);
                        PrefabPool prefabPool = new PrefabPool(_prefab.transform);
                        prefabPool.limitInstances = true;
                        prefabPool.limitAmount = 1;
                        // Only hall views after Personal_View are preloaded.
                        prefabPool.preloadAmount = _type > PoolViewType.Personal_View ? 1 : 0;
                        // Unlike the common and table loops, this path calls CreatePrefabPool
                        // without first checking prefabPools for the name.
                        pool.CreatePrefabPool(prefabPool);
                    }
                }
            }
        }
        //初始化牌桌弹窗配置
        public void InitRummy()
        {
            // Runs the common setup first, which also clears every open flag, including those of
            // dialogs shown before the switch.
            InitCommon();
            SpawnPool pool = null;
            // Table views are registered only in the rummy pool, and _GetPool picks that pool only
            // in SCENE_TABLE, so in other scenes OpenView for a table type falls back to a direct
            // load.
            if (PoolManager.Pools.TryGetValue(RummyPoolName, out pool))
            {
                //初始化牌桌子界面
                for (PoolViewType _type = PoolViewType.Table_Start; _type < PoolViewType.Table_End; _type++)
                {
                    string sPath = StringBuilderHelper.GetPathString(_GetPathByType(_type), _GetNameByType(_type));
                    if (string.IsNullOrEmpty(sPath))
                        continue;
                    if (!m_arrViews.ContainsKey((int)_type))
                        m_arrViews.Add((int)_type, null);

                    //prefab创建
                    GameObject _prefab = null;
                    bool _isPrefObj = LoadResourceMgr.Instance.TryGetPrefabObj(sPath, out _prefab);
                    if (_isPrefObj && _prefab != null)
                    {
                        SetScriptState(_prefab, false);
                        PrefabPool prefabPool = new PrefabPool(_prefab.transform);
                        prefabPool.limitInstances = true;
                        prefabPool.limitAmount = 1;
                        // The preload test compares against Common_PreInstantiate rather than a
                        // table marker, and nothing is preloaded in the rummy guidance scene.
                        prefabPool.preloadAmount = 
                            _type > PoolViewType.Common_PreInstantiate &&m_sceneStatus.CurrentScene != SceneType.SCENE_RUMMY_GUIDANCE ? 1 : 0;
                        pool._perPrefabPoolOptions.Add(prefabPool);
                        pool.CreatePrefabPool(prefabPool);
                    }
                }
            }
        }
        //用于对象池的清理
        public void Destroy()
        {
            // Only views that were actually instantiated are unloaded; null slots are skipped and
            // the whole table is then emptied.
            if (m_arrViews == null || m_arrViews.Count <= 0)
                return;
            foreach (var pair in m_arrViews)
            {
                // Each instantiated view, pooled or directly loaded, goes through UnLoadPrfab here
                // rather than being despawned.
                var view = pair.Value;
                if (view!=null)
                {
                    LoadResourcePrefabHelper.Instance().UnLoadPrfab(pair.Value);
                }
            }
            // After clearing, no type has a slot, so OpenView fails for every type until an Init
            // method runs again; the open flags are left as they were.
            m_arrViews.Clear();
        }

        //判断面板打开操作是否非法
        //非法情况1：面板已经打开，重复打开。
        //非法情况2：面板没有打开，重复关闭。
        private bool _judegeCurPanelOperationallegality(PoolViewType type,bool isOpen)
        {
            // Without the flag table, every open and close request is refused.
            if (m_dicPanelState == null)
            {
                TFDebugLog.Error("m_dicPanelState is null");
                return false;
            }
            bool _isPanelOpen;
            // A missing key leaves the flag false, so opening an unknown type is still allowed and
            // adds the key.
            if(!m_dicPanelState.TryGetValue(type, out _isPanelOpen))
            {
                // For a missing key, closing is refused because the flag reads false, while
                // opening passes and adds the key through the indexer below.
                TFDebugLog.Error("m_dicPanelState is not this key:", type);
            }
            // Opening an open view or closing a closed one is refused, and the flag is updated
            // only when the change is allowed.
            if (_isPanelOpen == isOpen)
            {
                // Example: opening a type whose flag is true gives true == true, which is refused;
                // closing it gives true != false, which is allowed and sets the flag to false.
                return false;
            }
            // The flag is set before the view is actually shown, so a later failure in OpenView
            // still leaves the type marked open.
            m_dicPanelState[type] = isOpen;
            return true;
        }

        //界面开启
        public GameObject OpenView(PoolViewType type)
        {
            // Records whether this call set the open flag, so the catch path rolls the flag back
            // only in that case.
            bool isAllow = false;
            try
            {
                // Nothing opens while a scene is still loading, and the open flag is left
                // unchanged.
                if (!m_sceneStatus.SceneSwitchComplete.bLoadCompleted)
                {
                    return null;
                }
                // From here on the flag is true, so every early return below must reset it or the
                // type stays blocked from reopening.
                isAllow = _judegeCurPanelOperationallegality(type, true);
                if (!isAllow)
                {
                    return null;
                }
                GameObject _view =null;
                // A type with no slot was never registered by an Init method; its flag is reset so
                // a later open can try again.
                if (!m_arrViews.TryGetValue((int)type,out _view))
                {
                    TFDebugLog.Error("LobbyPoolManager::OpenView is error, type : ", type);
                    m_dicPanelState[type] = false;
                    return null;
                }
                // The name serves as both the pool key in _Sapwn and the load name; the path is
                // used only for the direct load.
                string cName = _GetNameByType(type);
                string cPath = _GetPathByType(type);
                //对象池中有，取出来
                GameObject prefab = _Sapwn(_view, cName);
                Transform animTr = null;
                GameObject animGo = null;
                Animation anim = null;
                //对象池中没有，进行加载
                if (prefab == null)
                {
                    //加载资源
                    prefab = LoadResourcePrefabHelper.Instance().LoadPrefab(cName, cPath);
                    // The slot is written even when the load returns null.
                    m_arrViews[(int)type] = prefab;
                    if (prefab != null)
                    {
                        //进行添加脚本
                        SetScriptState(prefab, true);
                        animTr = prefab.transform.Find("Panel");
                        // A view without a Panel child returns early, so OnOpen and the open event
                        // are skipped for it.
                        if (null == animTr)
                            return prefab;
                        animGo = animTr.gameObject;
                        anim = prefab.GetComponent<Animation>();
                        if (null != anim && anim.GetClip("PopupWindow_Appear"))
                            anim.Play("PopupWindow_Appear");
                        m_arrViews[(int)type] = prefab;
                    }
                }
                else
                {
                    // A first pooled spawn fills the empty slot so CloseView can find the view; an
                    // existing slot is left as it is, since the one-instance limit gives back the
                    // same object.
                    if (null == _view)
                    {
                        m_arrViews[(int)type] = prefab;
                    }                    
                }
                // Runs for both spawned and freshly loaded views; a freshly loaded one may start
                // the appear clip twice.
                SetScriptState(prefab, true);
                // If the direct load returned null, this access throws and control moves to the
                // catch block, which clears the flag and dispatches a null view.
                animTr = prefab.transform.Find("Panel");
                if (null == animTr)
                    return prefab;
                animGo = animTr.gameObject;
                anim = prefab.GetComponent<Animation>();
                if (null != anim && anim.GetClip("PopupWindow_Appear"))
                    anim.Play("PopupWindow_Appear");

                //执行脚本里的OnOpen
                if (prefab != null)
                {
                    // OnOpen runs only for views that carry a LuaBehaviour on their root object.
                    LuaBehaviour _luaBehaviour = prefab.GetComponent<LuaBehaviour>();
                    if (_luaBehaviour != null)
                    {
                        _luaBehaviour.OnOpen();
                    }
                }
                // Listeners receive the type and the view object so they can count open dialogs.
                m_globalDispatcher.Dispatch(MainEvent.EVENT_OPEN_VIEW,
                    new object[] { type, prefab });
                // The view returned is the same object now stored in m_arrViews for this type.
                return prefab;
            }
            catch (System.Exception e)
            {
                // The exception is logged and not rethrown, so callers only see a null result.
                TFDebugLog.Exception(e);
            }
            // An exception before the flag was set, such as in the scene check, leaves the flag
            // untouched but still dispatches the null event below.
            if (isAllow)
            {
                m_dicPanelState[type] = false;
            }
            //防止打开界面的过程中报错，面板都不存在，底板因为没有记录到key值无法回调计数
            m_globalDispatcher.Dispatch(MainEvent.EVENT_OPEN_VIEW,
                    new object[] { type, null });
            // Every failure path inside the try block returns null without dispatching an event;
            // only the exception path dispatches one.
            return null;
        }
        //界面关闭
        public void CloseView(PoolViewType type)
        {
            // The flag is cleared before the view is looked up, so if the lookup fails the type is
            // marked closed without any event, and a later OpenView is allowed.
            bool isAllow = _judegeCurPanelOperationallegality(type, false);
            if (!isAllow)
            {
                return;
            }
            if (m_arrViews == null || m_arrViews.Count <= 0)
            {
                TFDebugLog.Error("LobbyPoolManager::CloseView is error, list is null, type : ", type);
                return;
            }
            GameObject _view = null;
            // A null slot means the view was never shown or its load failed, so there is nothing
            // to close.
            if (!m_arrViews.TryGetValue((int)type,out _view) || null == _view)
            {
                TFDebugLog.Error("LobbyPoolManager::CloseView is error, type : ", type);
                return;
            }
            //用于计数
            m_globalDispatcher.Dispatch(MainEvent.EVENT_CLOSE_VIEW,
                new object[] { type, _view });
            // The close event is dispatched before despawning, so listeners see the view while it
            // is still active.
            _Despawn(_view,type);
        }
        /// <summary>
        /// Maps a view type to its prefab name, which is also the pool key; any type without a case
        /// returns an empty string.
        /// </summary>
        private string _GetNameByType(PoolViewType type)
        {
            switch (type)
            {
                case PoolViewType.Activity_View: return PrefabName.Activity_Center_Name;
                case PoolViewType.Friend_View: return PrefabName.Friends_System_Prefab_Name;
                case PoolViewType.Message_View: return PrefabName.Message_Center_Name;
                case PoolViewType.Feedback_View: return PrefabName.FeedbackCenter_Name;
                case PoolViewType.Personal_View: return PrefabName.PersonalCenter_Name;
                case PoolViewType.SignAward_View: return PrefabName.Sign_In_Panel_Name;
                case PoolViewType.RegisterAward_View: return PrefabName.Regist_Award_Name;
                case PoolViewType.PlayerInfo_Self_View: return PrefabName.Table_Myself_Playerinfo_Dlg_Name;
                case PoolViewType.PlayerInfo_Other_View: return PrefabName.Table_Other_Playerinfo_Dlg_Name;
                case PoolViewType.LoginAward_View: return PrefabName.Login_Award_Name;
                case PoolViewType.RoomList_View: return PrefabName.RoonList_Name;
                case PoolViewType.SettingCenter_View: return PrefabName.Setting_Center_Name;
                case PoolViewType.CDKey_View: return PrefabName.CDKey_Verification_Name;
                case PoolViewType.Store_View: return PrefabName.Store_Name;
                case PoolViewType.Store_History_View: return PrefabName.Store_History_Item_Name;

                case PoolViewType.HelpPop_View: return PrefabName.Help_PopUp_Name;
                //Hall弹窗
                case PoolViewType.FeedbackCenter_Window_View: return PrefabName.FeedbackCenterWindow_Name;
                case PoolViewType.MenuList_View: return PrefabName.MenuList_Name;

                //Rummy弹窗
                case PoolViewType.FinalReport_View: return PrefabName.FinalReport_Name;
                case PoolViewType.FinalReportDetailInfo_View: return PrefabName.FinalReportDetailInfo_Name;
                case PoolViewType.Communicaton_View: return PrefabName.Communication_Name;
                case PoolViewType.ChestList_View: return PrefabName.ChestList_Name;
                case PoolViewType.Bankrupt_Discount_View: return PrefabName.BankruptDiscount_Name;
                case PoolViewType.Rank_View: return PrefabName.Rank_Name;
                case PoolViewType.Rank_PlayerInfo_View: return PrefabName.Rank_PlayerInfo_Name;
                case PoolViewType.PayGift_View: return PrefabName.PayGift_Name;
                case PoolViewType.DiamondWinner_View: return PrefabName.Diamond_Winner_Name;
                case PoolViewType.FirstPay_View: return PrefabName.First_Pay_Name;
                case PoolViewType.Gift_Popup_View: return PrefabName.GiftStore_Popup_Name;
                case PoolViewType.Gift_Sale_Popup_View: return PrefabName.GiftStore_SalePopup_Name;
                case PoolViewType.KeyPad_View: return PrefabName.KeyPad_Name;
                case PoolViewType.OfflineActivity_View: return PrefabName.Offline_Activity_Name;
                case PoolViewType.OfflineActivityInfo_View: return PrefabName.Offline_Activity_Info_Name;

                default: return string.Empty;
            }
        }
        /// <summary>
        /// Maps a view type to the folder its prefab is loaded from; several types share a folder
        /// and are told apart only by their names.
        /// </summary>
        private string _GetPathByType(PoolViewType type)
        {
            switch (type)
            {
                case PoolViewType.Activity_View: return PrefabName.Activity_Center_Path;
                case PoolViewType.Friend_View: return PrefabName.Friends_System_Path;
                case PoolViewType.Message_View: return PrefabName.Message_Center_Path;
                case PoolViewType.Feedback_View: return PrefabName.FeedbackCenter_Path;
                case PoolViewType.Personal_View: return PrefabName.PersonalCenter_Path;
                case PoolViewType.SignAward_View: return PrefabName.Sign_In_Panel_Path;
                case PoolViewType.RegisterAward_View: return PrefabName.Regist_Award_Path;
                case PoolViewType.PlayerInfo_Self_View:
                // Both player-info dialogs are loaded from the same folder; only their prefab
                // names differ.
                case PoolViewType.PlayerInfo_Other_View: return PrefabName.Table_Playerinfo_Dlg_Path;
                case PoolViewType.LoginAward_View: return PrefabName.Login_Award_Path;
                case PoolViewType.RoomList_View: return PrefabName.RoonList_Path;
                // The CD key dialog is loaded from the settings folder.
                case PoolViewType.CDKey_View:
                case PoolViewType.SettingCenter_View:
                    return PrefabName.Setting_Center_Path;
                case PoolViewType.Store_View:
                case PoolViewType.Store_History_View:
                    return PrefabName.Store_Path;

                case PoolViewType.HelpPop_View: return PrefabName.Common;
                //Hall弹窗
                case PoolViewType.FeedbackCenter_Window_View: return PrefabName.FeedbackCenterWindow_Path;
                case PoolViewType.MenuList_View: return PrefabName.ButtonControl_Path;

                //Rummy弹窗
                case PoolViewType.FinalReport_View: return PrefabName.FinalReport_Path;
                // Both final report dialogs share one folder.
                case PoolViewType.FinalReportDetailInfo_View: return PrefabName.FinalReport_Path;
                case PoolViewType.Communicaton_View: return PrefabName.Chat_Path;
                case PoolViewType.ChestList_View: return PrefabName.ButtonControl_Path;
                case PoolViewType.Bankrupt_Discount_View: return PrefabName.BankruptDiscount_Path;
                // The rank list and the rank player-info dialogs share one folder.
                case PoolViewType.Rank_View:
                case PoolViewType.Rank_PlayerInfo_View:
                    return PrefabName.Rank_Path;

                case PoolViewType.PayGift_View: return PrefabName.PayGift_Path;
                case PoolViewType.DiamondWinner_View: return PrefabName.Diamond_Winner_Path;
                case PoolViewType.FirstPay_View: return PrefabName.First_pay_Path;
                case PoolViewType.Gift_Popup_View: return PrefabName.Gift_Store_Path;
                case PoolViewType.Gift_Sale_Popup_View: return PrefabName.Gift_Store_Path;
                // The gift, sale and keypad dialogs all share the gift store folder.
                case PoolViewType.KeyPad_View: return PrefabName.Gift_Store_Path;
                case PoolViewType.OfflineActivity_View: return PrefabName.Offline_Activity_Path;
                case PoolViewType.OfflineActivityInfo_View: return PrefabName.Offline_Activity_Path;

                default: return string.Empty;
            }
        }
        //根据对象池类型获取对象池
        private SpawnPool _GetPool()
        {
            // The lobby pool is the default for every scene except SCENE_TABLE.
            string poolName = LobbyPoolName;//默认大厅对象池
            // Only the table scene uses the rummy pool; every other scene, including guidance,
            // uses the lobby pool.
            if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
            {
                poolName = RummyPoolName;
            }
            SpawnPool pool = null;
            PoolManager.Pools.TryGetValue(poolName, out pool);
            // A null result makes _Sapwn report a miss, so OpenView loads directly, and makes
            // _Despawn skip the pooled shutdown hooks and unload the view.
            if (pool != null)
            {
                return pool;
            }
            return null;
        }
        /// <summary>
        /// Spawns the current scene's pooled instance by prefab name; it returns null when there is
        /// no pool or the name is not registered, which OpenView takes as a cue to load directly.
        /// </summary>
        private GameObject _Sapwn(GameObject view,string cName)
        {
            SpawnPool pool = _GetPool();
            if (null == pool)
                return null;
            //pool里面有存储
            if (pool.prefabPools.ContainsKey(cName))
            {
                //执行pool获取
                var tr = pool.Spawn(cName);
                // Null here most likely means the single allowed instance is already active; it is
                // logged and reported as a miss.
                if (null == tr)
                {
                    TFDebugLog.Error("DialogPoolManager:_Sapwn,", cName," is null");
                    return null;
                }
                GameObject prefab = tr.gameObject;
                // Re-enables the scripts that InitCommon, InitHall, InitRummy or _Despawn switched
                // off.
                SetScriptState(prefab, true);
                // OnEnter runs only when a view has been shown before; the first spawn relies on
                // the component's own start-up.
                if (null != view)
                {
                    // The view argument is the slot's earlier object, so a non-null value marks a
                    // reopen.
                    CommonPanelManager manager = prefab.GetComponent<CommonPanelManager>();
                    if (null != manager)
                    {
                        manager.OnEnter();
                    }
                }
                // A spawned instance is placed back into the scene hierarchy before its appear
                // animation plays.
                LoadResourcePrefabHelper.Instance().AddPrefabToScene(prefab);

                Transform animTr = prefab.transform.Find("Panel");
                if (null == animTr)
                    return prefab;
                GameObject animGo = animTr.gameObject;
                Animation anim = prefab.GetComponent<Animation>();
                if (null != anim && anim.GetClip("PopupWindow_Appear"))
                    anim.Play("PopupWindow_Appear");
                // The caller still runs its own enable and appear steps on this result.
                return prefab;
            }
            return null;
        }
        //pool的回收
        private void _Despawn(GameObject view,PoolViewType type)
        {
            // A null view is ignored and dialoExitCallBack is not called.
            if (null == view)
                return;
            // The clip checks below use only the Animation on the view's root object.
            Animation anim = view.GetComponent<Animation>();
            // While the close clip is already playing, a second close is ignored so the view is
            // not despawned twice.
            if (null != anim && null != anim.GetClip("PopupWindow_Appear_Close") && anim.IsPlaying("PopupWindow_Appear_Close"))
                return;
            SpawnPool pool = _GetPool();
            // The script shutdown hooks run only for pooled instances; directly loaded views skip
            // them and are unloaded instead.
            if (null != pool && pool.IsSpawned(view.transform))
            {
                CommonPanelManager manager = view.GetComponent<CommonPanelManager>();
                if (null != manager)
                {
                    // OnDestroy is called directly as a close hook, and the component is then
                    // disabled so it stays inert in the pool until SetScriptState enables it
                    // again.
                    manager.OnDestroy();
                    manager.enabled = false;
                }
                strange.extensions.mediation.impl.EventView evView = view.GetComponent<strange.extensions.mediation.impl.EventView>();
                if (null != evView)
                {
                    evView.enabled = false;
                }
                LuaBehaviour _luaBehaviour = view.GetComponent<LuaBehaviour>();
                if (_luaBehaviour != null)
                {
                    // OnClose is the counterpart of the OnOpen call in OpenView and runs only for
                    // pooled instances.
                    _luaBehaviour.OnClose();
                }
            }
            // Three outcomes follow: no Animation or no close clip despawns at once, while a close
            // clip delays the despawn by the clip's length.
            if (null != anim)
            {
                AnimationClip _ac = anim.GetClip("PopupWindow_Appear_Close");
                if (null == _ac)
                {
                    _despawn(view);
                    if (dialoExitCallBack !=null)
                    {
                        dialoExitCallBack(type);
                    }
                    return;
                }
                // The view stays active while the clip plays; the IsPlaying check at the top turns
                // away a repeated close in this window.
                anim.Play("PopupWindow_Appear_Close");
                // The callback captures the view and type of this close, so the exit callback
                // reports this type even if others close meanwhile.
                Sequence _s = DOTween.Sequence();
                // The despawn and exit callback are delayed by the close clip's length so the
                // animation can finish first.
                _s.AppendInterval(anim["PopupWindow_Appear_Close"].length)
                    .AppendCallback(() =>
                    {
                        _despawn(view);
                        if (dialoExitCallBack != null)
                        {
                            dialoExitCallBack(type);
                        }
                        return;
                    });
            }
            else
            {
                _despawn(view);
                if (dialoExitCallBack != null)
                {
                    dialoExitCallBack(type);
                }
            }
        }
        /// <summary>
        /// Exceptions are logged and swallowed, so callers still run dialoExitCallBack after a
        /// failed despawn or unload.
        /// </summary>
        private void _despawn(GameObject view)
        {
            try
            {
                SpawnPool pool = _GetPool();
                // IsSpawned is checked against the current scene's pool, so a view spawned from
                // the lobby pool but closed after switching to the table scene takes the unload
                // branch.
                if (null != pool && pool.IsSpawned(view.transform))
                {
                    pool.Despawn(view.transform);
                    // After despawn the view is moved back under the pool at its origin so its
                    // next spawn starts from a known position.
                    view.transform.SetParent(pool.transform);
                    view.transform.localPosition = new Vector3(0, 0, 0);
                }
                else
                {
                    // Views not owned by the pool are unloaded rather than kept.
                    LoadResourcePrefabHelper.Instance().UnLoadPrfab(view);
                    view = null;
                }
            }
            catch (System.Exception e)
            {
                TFDebugLog.Exception(e);
            }
        }
        /// <summary>
        /// 设置脚本状态
        /// </summary>
        /// <param name="go">界面对象</param>
        /// <param name="isEnable">true为设置开启 false为设置关闭</param>
        public void SetScriptState(GameObject go, bool isEnable)
        {
            // A null object is ignored, so callers may pass an unchecked load result.
            if (null == go)
                return;
            // Only these two components on the root object are toggled; other scripts, and
            // components on child objects, keep their state.
            CommonPanelManager manager = go.GetComponent<CommonPanelManager>();
            if (manager != null)
            {
                manager.enabled = isEnable;
            }
            //strange脚本
            strange.extensions.mediation.impl.EventView evView = go.GetComponent<strange.extensions.mediation.impl.EventView>();
            if (null != evView)
            {
                // The Strange view is switched together with the panel manager, so a disabled copy
                // does not take part in its mediation until enabled again.
                evView.enabled = isEnable;
            }
        }
    }
}
