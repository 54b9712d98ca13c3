/*
 * Preloads prefab assets into an in-memory map keyed by a combined path, so screens can use them
 * without loading mid-game. Batches (ResProperty) of ResInfo entries go into one shared queue.
 * When the bundle-complete event arrives and the model reports every bundle loaded, the common,
 * lobby and table batches are queued and five coroutine workers drain the queue, each loading one
 * prefab at a time from an asset bundle or from Resources. Each batch callback marks its group
 * Loaded and dispatches a completion event. A second, single-chain loader guarded by IsLoading
 * draws from the same queue when StartAsyncLoad is called, and Init must run before either loader
 * because it supplies the object that hosts the coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using ObdaVel.Main;
using ObdaVel.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObdaVel.LoadRes{
    /// <summary>
    /// Names one prefab. prefabPath and prefabName are joined into the key used both for loading
    /// and for _loadedPrefabObj.
    /// </summary>
    public class ResInfo {
        public ResInfo(string name, string path) {
            prefabName = name;
            prefabPath = path;
        }

        public static ResInfo Create(string name, string path) {
            return new ResInfo(name, path);
        }

        public string prefabName = string.Empty;
        public string prefabPath = string.Empty;
    }

    /// <summary>
    /// One batch of prefabs plus the callback that runs once the batch is used up. ResList is
    /// consumed from the front as entries are taken for loading.
    /// </summary>
    public class ResProperty {
        public ResProperty( AllCompletedCallback callback=null,
                            LoadType type=LoadType.Async,
                            LoadPriority pri=LoadPriority.QueueUp) {
            ResList = new List<ResInfo>();
            loadFinishedCallback = callback;
            loadType = type;
            loadPriority = pri;
        }
        public List<ResInfo> ResList = new List<ResInfo>();
        public AllCompletedCallback loadFinishedCallback;
        public LoadType loadType;
        public LoadPriority loadPriority;
    }

    /***
     *  加载预制资源管理类
     *  可以加载某类型（Lobby or Table...）的所有资源在一个点（场景加载界面）
     *  完成再进入游戏，保证游戏场景中无卡顿现象发生。
     * */
    public class LoadResourceMgr : ILoadResourceMgr{

        /// <summary>
        /// Set only through Init, so Instance stays null until Init has run.
        /// </summary>
        private static LoadResourceMgr _instance = null;
        private GameObject contextView = null;
        /// <summary>
        /// Guards the single-chain loader so that only one _asyncLoadRes coroutine runs at a time.
        /// The five-worker path does not read it.
        /// </summary>
        private bool IsLoading = false;

        private List<ResProperty> _syncLoadQueue = new List<ResProperty>();
        /// <summary>
        /// Shared by both loaders. The head batch is the one being drained, and it is removed when
        /// its last entry is taken, so batches load in the order they were added.
        /// </summary>
        private List<ResProperty> _asyncLoadQueue = new List<ResProperty>();

        /// <summary>
        /// Maps the combined path to the loaded prefab asset itself, not an instance. A path
        /// already mapped to a non-null value is consumed from the queue without loading it again.
        /// </summary>
        private Dictionary<string, GameObject> _loadedPrefabObj = new Dictionary<string, GameObject>();
        /// <summary>
        /// Per-batch count of loads in flight across all workers. A batch callback waits on it for
        /// loads that other workers started, and the entry is removed when that callback runs.
        /// </summary>
        private Dictionary<ResProperty, int> _pendingLoads = new Dictionary<ResProperty, int>();

		public LoadResourceMgr() : base() { }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        [Inject]
        public ObdaVel.Lobby.IDialogPoolManager dialogPoolManager{get;set;}

        /// <summary>
        /// Realtime at which lobby loading was queued; it is the start point for the elapsed-time
        /// logs.
        /// </summary>
        private float fTime = 0;
        /// <summary>
        /// Each group moves from NONE to Loading when its batch is queued, to Loaded in its
        /// callback, and to UnLoad in _unloadAllLoadedRes. The Load*Prefabs methods only act from
        /// NONE.
        /// </summary>
        private LoadState _commonResLoadState = LoadState.NONE;
        private LoadState _lobbyResLoadState = LoadState.NONE;
        private LoadState _tableResLoadState = LoadState.NONE;

        public bool IsCommonResLoaded{
            get{ return LoadState.Loaded == this._commonResLoadState;}
        }

        public bool IsLobbyResLoaded{
            get{ return LoadState.Loaded == this._lobbyResLoadState;}
        }
        public bool IsTableResLoaded{
            get{ return LoadState.Loaded == this._tableResLoadState;}
        }

		private bool IsInited = false;

        public static LoadResourceMgr Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Runs on the bundle-complete event but only proceeds once mainModel.completeLoadAllBundle
        /// is true. A repeated event queues no new batches because each group has left NONE; the
        /// extra workers it starts find nothing to take and stop.
        /// </summary>
        void _onBundlerComplete (IEvent evt){
            if (this.mainModel.completeLoadAllBundle){
                this.LoadCommonPrefabs();
                this.LoadLobbyPrefabs();
                this.LoadTablePrefabs();
                this.StartLoadAsyncAsset();

            }
        }

        /// <summary>
        /// true adds and false removes both handlers on the context dispatcher.
        /// </summary>
        void _updateListeners(bool value) {
            this.g_dispatcher.UpdateListener (value, MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _onBundlerComplete);
            this.g_dispatcher.UpdateListener (value, MainEvent.CMD_UNLOAD_ALL_LOADED_RES, _unloadAllLoadedRes);
        }

        /// <summary>
        /// Only the first call takes effect. obj must carry a MonoBehaviour, because both loaders
        /// start their coroutines on the first one found on it. instance is cast with as, so any
        /// other type leaves Instance null. g_dispatcher must already be injected, since the
        /// listeners are registered here.
        /// </summary>
        public void Init(GameObject obj, ILoadResourceMgr instance) {
			if (!this.IsInited) {
				this.contextView = obj;
				_instance = instance as LoadResourceMgr;
				this.IsInited = true;
				_initAsyncLoad ();
                _updateListeners(true);
			}
        }

        /// <summary>
        /// Returns the prefab asset stored under the combined path, so fullPath must be built the
        /// same way the loaders build it or the lookup misses.
        /// </summary>
        public bool TryGetPrefabObj(string fullPath, out GameObject obj){
            bool ret = _loadedPrefabObj.TryGetValue (fullPath, out obj);
            return ret;
        }

        /// <summary>
        /// 添加异步加载资源
        /// 资源只加入队列，需主动调用StartAsyncLoad或等待资源包加载完成后开始加载
        /// </summary>
        /// <param name="res"></param>
        /// <param name="autoStart"></param>
        public void AddAsyncRes(ResProperty res, bool autoStart=false){
            // Queued batches wait behind every batch already in the queue, because both loaders
            // only take from the head batch.
            if (_asyncLoadQueue != null) {
                this._asyncLoadQueue.Add (res);
            }
    }

        public void StartAsyncLoad(){
            _tryAsyncLoad();
        }

        /// <summary>
        /// Destroys the dialog pool, then every cached prefab with DestroyImmediate(obj, true), the
        /// form allowed to destroy assets. The states become UnLoad rather than NONE, so later
        /// Load*Prefabs calls return without queueing anything.
        /// </summary>
        public void _unloadAllLoadedRes(){
            this.dialogPoolManager.Destroy();

            foreach (KeyValuePair<string, GameObject> kvp in _loadedPrefabObj) {
                var obj = kvp.Value;
                GameObject.DestroyImmediate (obj, true);
            }
            _commonResLoadState = LoadState.UnLoad;
            _lobbyResLoadState = LoadState.UnLoad;
            _tableResLoadState = LoadState.UnLoad;
        }



        private void _initAsyncLoad()
        {
            this.IsLoading = false;
        }

        /// <summary>
        /// Inspects only the head batch. It is true when that batch exists and has a non-null first
        /// entry; later batches are not looked at.
        /// </summary>
        bool _HasValidResToLoad(){
            return (null != this._asyncLoadQueue &&
                    this._asyncLoadQueue.Count > 0 &&
                    null != _asyncLoadQueue[0] &&
                    null != _asyncLoadQueue[0].ResList &&
                    _asyncLoadQueue[0].ResList.Count > 0 &&
                    null != _asyncLoadQueue[0].ResList[0]);
        }

        /***
         *  从待加载队列获得一个未加载的资源
         * */
        bool _tryGetNextUnloadAsyncRes(out ResProperty curList
                                               , out ResInfo res
            , out AllCompletedCallback completeCallback){
            // The front entry of the head batch is consumed even when it turns out to be cached.
            // The return value only says whether it still needs loading.
            bool ret = false;
            curList = null;
            res = null;
            completeCallback = null;

            var hasValid = _HasValidResToLoad ();
            if (hasValid) {
                var list = _asyncLoadQueue [0];
                var tmpres = list.ResList [0];
                // curList is set before the cache check, so a caller that takes an already cached
                // last entry still knows which batch its completeCallback belongs to.
                curList = list;
                string path = StringBuilderHelper.GetPathString (new string[]{ tmpres.prefabPath, tmpres.prefabName });
                list.ResList.RemoveAt (0);
                // The caller that takes the last entry receives the batch callback, and the batch
                // leaves the queue, so each batch callback is handed out once.
                if (list.ResList.Count <= 0) {
                    completeCallback = list.loadFinishedCallback;
                    _asyncLoadQueue.RemoveAt (0);
                }
                GameObject obj = null;
                bool bGobj = _loadedPrefabObj.TryGetValue (path, out obj);
                // Example: a path listed twice in one batch whose first copy has finished loading
                // yields false for the second copy, which is consumed without a load.
                if (!bGobj || null == obj) {
                    ret = true;
                    curList = list;
                    res = tmpres;
                }
            }
            return ret;
        }

		/// <summary>
		/// Single-chain loader. IsLoading is set before one _asyncLoadRes coroutine starts; that
		/// coroutine clears it and calls back here while work remains, so entries load strictly one
		/// after another.
		/// </summary>
		private void _tryAsyncLoad()
		{
			if(this.IsLoading){
				return;
			}
			this.IsLoading = true;

            var script = this.contextView.gameObject.GetComponent<MonoBehaviour>();
            if (null != script) {
                ResProperty curList = null;
                ResInfo res = null;
                AllCompletedCallback completeCallback = null;
                var bGet = _tryGetNextUnloadAsyncRes(out curList, out res,  out completeCallback);
                // A false result still starts the coroutine, because it may carry the batch
                // callback for a cached last entry and it keeps the chain going.
                if (!bGet) {
                    res = null;
                }
                script.StartCoroutine(_asyncLoadRes(curList, res, completeCallback));
            }
		}



        /// <summary>
        /// Loads one prefab and stores it in _loadedPrefabObj, preferring an asset bundle over
        /// Resources for the same path. Only a result that casts to GameObject is stored, so a
        /// missing or non-GameObject asset leaves the map unchanged and the caller is not told.
        /// </summary>
        IEnumerator LoadOneAsset(ResInfo res)
        {
                    if (null != res) {
                        string fullPrefabPath
                            = StringBuilderHelper.GetPathString (new string[]{res.prefabPath, res.prefabName });
                        GameObject goPrefab = null;
                        if (AssetsLodHelper.Instance ().IsExistsBundler (fullPrefabPath)) {
                            AssetBundleRequest request = AssetsLodHelper.Instance ().LoadAssetAsync (fullPrefabPath);
                            yield return request;
                            if (request != null) {
                                goPrefab = request.asset as GameObject;
                            }
                        } else {
                            // Load asset from Resources.
                            ResourceRequest request = Resources.LoadAsync (fullPrefabPath);
                            yield return request;
                            if (request != null) {
                                goPrefab = request.asset as GameObject;
                            }
                        }
                        if (null != goPrefab) {
                            _loadedPrefabObj [fullPrefabPath] = goPrefab;
                        }
                    }

        }

        /// <summary>
        /// A worker that keeps taking items until the queue has none left. A batch callback runs
        /// only after every load of that batch started by any worker has finished.
        /// </summary>
        IEnumerator LoadAsyncAsset()
        {
            ResProperty curList = null;
            ResInfo res = null;
            AllCompletedCallback completeCallback = null;
            var script = this.contextView.gameObject.GetComponent<MonoBehaviour>();
            // Reused as an out target; TryGetValue writes 0 when the batch has no count yet.
            int pending = 0;
            while(true) {
                bool bGet = _tryGetNextUnloadAsyncRes(out curList, out res, out completeCallback);
                if (bGet) {
                    // The count is raised before the yield, so another worker holding this batch's
                    // callback sees the load as in flight. All coroutines run on the main thread
                    // and only interleave at yields, so this read-and-write is never split.
                    _pendingLoads.TryGetValue(curList, out pending);
                    _pendingLoads[curList] = pending + 1;
                    yield return script.StartCoroutine(LoadOneAsset(res));
                    _pendingLoads[curList] = _pendingLoads[curList] - 1;
                }

                // Worked example: in a two-entry batch, worker A takes the first entry (count 1).
                // Worker B takes the last, receives the callback and raises the count to 2. If B
                // finishes first, the count drops to 1 and B yields each frame until A brings it
                // to 0, then B removes the entry and runs the callback.
                if (completeCallback != null) {
                    while (_pendingLoads.TryGetValue(curList, out pending) && pending > 0) {
                        yield return null;
                    }
                    _pendingLoads.Remove(curList);
                    completeCallback ();
                }

                // A worker exits only when it got nothing to load and the head batch is empty.
                // Consuming a cached entry sends it round the loop again instead.
                if (!bGet && !_HasValidResToLoad()) {
                    yield break;
                }


            }
        }

        /// <summary>
        /// Starts five workers on the context view's MonoBehaviour, which caps how many loads this
        /// path runs at once. The workers stop by themselves once the queue is empty.
        /// </summary>
        void StartLoadAsyncAsset() {
            var script = this.contextView.gameObject.GetComponent<MonoBehaviour>();
            for (var i=0; i<5; ++i) {
            script.StartCoroutine(LoadAsyncAsset());
            }
        }

        private IEnumerator _asyncLoadRes(ResProperty curList, ResInfo res, AllCompletedCallback completeCallback){
            // Waits one frame first, so the recursive _tryAsyncLoad below starts the next entry on
            // a later frame rather than inside the current one.
            yield return null;
                    if (null != res) {
                string fullPrefabPath
	                    = StringBuilderHelper.GetPathString (new string[]{res.prefabPath, res.prefabName });
                        GameObject goPrefab = null;
                        if (AssetsLodHelper.Instance ().IsExistsBundler (fullPrefabPath)) {
                            AssetBundleRequest request = AssetsLodHelper.Instance ().LoadAssetAsync (fullPrefabPath);
                            yield return request;
                            if (request != null) {
                                goPrefab = request.asset as GameObject;
                            }
                        } else {
                            // Load asset from Resources.
                            ResourceRequest request = Resources.LoadAsync (fullPrefabPath);
                            yield return request;
                            if (request != null) {
                                goPrefab = request.asset as GameObject;
                            }
                        }
                        if (null != goPrefab) {
                    _loadedPrefabObj [fullPrefabPath] = goPrefab;
                            // Logs the time elapsed since fTime under the lobby label, whichever
                            // batch this entry came from.
                            CommonTool.GetTimeDeltaMs (this.fTime, "_LoadPrefab(Lobby)", fullPrefabPath);
                        }
                    }

            // Cleared before the callback runs, so a callback that calls StartAsyncLoad can start
            // a new chain.
            this.IsLoading = false;

            // On this path the callback runs as soon as this entry is done; _pendingLoads is not
            // consulted.
            if (completeCallback != null) {
                completeCallback ();
            }

            bool toLoad = this._HasValidResToLoad();
            if (toLoad) {
                    _tryAsyncLoad ();
                }

        }


        /// <summary>
        /// Queues the common batch once; later calls return because the state has left NONE.
        /// </summary>
        public void LoadCommonPrefabs() {
            if (LoadState.NONE != _commonResLoadState)
                return;
            _commonResLoadState = LoadState.Loading;

            ResProperty pro = new ResProperty (_commonPrefabLoadComplete);
            pro.ResList.Add (ResInfo.Create (PrefabName.Common_PopUp_Name, PrefabName.Common));
            pro.ResList.Add (ResInfo.Create (PrefabName.Common_Tips_Name, PrefabName.Common));
            // With an empty list the callback runs at once, so the state still reaches Loaded
            // without a batch being queued.
            if (null == pro.ResList || pro.ResList.Count <= 0) {
                _commonPrefabLoadComplete ();
                return;
            }
    
            this.AddAsyncRes (pro, true);
        }


        /// <summary>
        /// 大厅界面中所有以使用到的Prefab路径（Resource下路径）都添加到ResList中
        /// </summary>
        public void LoadLobbyPrefabs()
        {
            if (LoadState.NONE != _lobbyResLoadState)
                return;
            _lobbyResLoadState = LoadState.Loading;
            
            
            
            ResProperty pro = new ResProperty (_lobbyPrefabLoadComplete);
            pro.ResList.Add (ResInfo.Create (PrefabName.LobbyPanelName, PrefabName.LobbyPanelPath));
            pro.ResList.Add (ResInfo.Create (PrefabName.CommonAwardDlg, PrefabName.Common));

            pro.ResList.Add (ResInfo.Create (PrefabName.CommonReAwardBox, PrefabName.Common));

            pro.ResList.Add (ResInfo.Create (PrefabName.Store_Name, PrefabName.Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Store_Tree_Item_Name, PrefabName.Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Store_History_Item_Name, PrefabName.Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Activity_Center_Name, PrefabName.Activity_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Activity_Center_Stage_Name, PrefabName.Activity_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Activity_Center_Describe_Name, PrefabName.Activity_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Activity_Center_Stage_Item_Name, PrefabName.Activity_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Friends_System_Prefab_Name, PrefabName.Friends_System_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Message_Center_Name, PrefabName.Message_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.FeedbackCenter_Name, PrefabName.FeedbackCenter_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.FeedbackCenterWindow_Name, PrefabName.FeedbackCenterWindow_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.PersonalCenter_Name, PrefabName.PersonalCenter_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Sign_In_Panel_Name, PrefabName.Sign_In_Panel_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Regist_Award_Name, PrefabName.Regist_Award_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Login_Award_Name, PrefabName.Login_Award_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.RoonList_Name, PrefabName.RoonList_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Setting_Center_Name, PrefabName.Setting_Center_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Help_PopUp_Name, PrefabName.Common));
            pro.ResList.Add (ResInfo.Create (PrefabName.BankruptDiscount_Name, PrefabName.BankruptDiscount_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.BankruptMerchantItem_Name, PrefabName.BankruptDiscount_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Rank_Name, PrefabName.Rank_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Rank_PlayerInfo_Name, PrefabName.Rank_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.PayGift_Name, PrefabName.PayGift_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Diamond_Winner_Name, PrefabName.Diamond_Winner_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Diamond_Winner_Reward_Record_Name, PrefabName.Diamond_Winner_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Diamond_Winner_Help_Name, PrefabName.Diamond_Winner_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Diamond_Winner_Reward_Record_Name, PrefabName.Diamond_Winner_Path));
            pro.ResList.Add (ResInfo.Create(PrefabName.First_Pay_Name,PrefabName.First_pay_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.GiftStore_Popup_Name, PrefabName.Gift_Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.GiftStore_SalePopup_Name, PrefabName.Gift_Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.KeyPad_Name, PrefabName.Gift_Store_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Offline_Activity_Name, PrefabName.Offline_Activity_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Offline_Activity_Info_Name, PrefabName.Offline_Activity_Path));

            // Adds two formatted names for each i in 2, 3 and 4, six entries in all, with i passed
            // as format argument 0.
            for (int i = 2; i < 5; ++i){
                pro.ResList.Add (ResInfo.Create (String.Format(PrefabName.RoonListNumberName, i), PrefabName.RoonList_Path));
                pro.ResList.Add (ResInfo.Create (String.Format(PrefabName.RoonListNoUinitNumberName, i), PrefabName.RoonList_Path));
            }

            // Start time for lobby load timing, read by _asyncLoadRes and
            // _lobbyPrefabLoadComplete.
            this.fTime = Time.realtimeSinceStartup;
            CommonTool.GetTimeDeltaMs (0, "_lobbyPrefabLoadStart", "Open");

            if (null == pro.ResList || pro.ResList.Count <= 0) {
                _lobbyPrefabLoadComplete ();
                return;
            }
            
            this.AddAsyncRes (pro, true);
        }

        /// <summary>
        /// Table界面中所有以使用到的Prefab路径（Resource下路径）都添加到ResList中
        /// </summary>
        public void LoadTablePrefabs(){
            // Same once-only rule as the other groups: nothing happens unless the table state is
            // still NONE.
            if (LoadState.NONE != _tableResLoadState)
                return;
            _tableResLoadState = LoadState.Loading;

            ResProperty pro = new ResProperty (_tablePrefabLoadComplete);
            pro.ResList.Add (ResInfo.Create (PrefabName.RummyPanelName, PrefabName.RummyPanelPath));
            pro.ResList.Add (ResInfo.Create (PrefabName.PokerUIName, PrefabName.HandPokerPath));
            pro.ResList.Add (ResInfo.Create (PrefabName.SmallPokerUIName, PrefabName.HandPokerPath));
            pro.ResList.Add (ResInfo.Create (PrefabName.HandPokerGroupTipName, PrefabName.HandPokerPath));
            pro.ResList.Add (ResInfo.Create (PrefabName.Head_Effect_Name, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_AfterDeclare, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_Joker, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_PokerTipOperated_Name, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_DeclarePoker_Name, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_HandCardGroupLight_Name, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.EF_HandCardGroupDark_Name, PrefabName.Rummy_Effect_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.MenuList_Name, PrefabName.ButtonControl_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.ChestList_Name, PrefabName.ButtonControl_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.FinalReport_Name, PrefabName.FinalReport_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.FinalReportDetailInfo_Name, PrefabName.FinalReport_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Communication_Name, PrefabName.Chat_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Table_Myself_Playerinfo_Dlg_Name, PrefabName.Table_Playerinfo_Dlg_Path));
            pro.ResList.Add (ResInfo.Create (PrefabName.Table_Other_Playerinfo_Dlg_Name, PrefabName.Table_Playerinfo_Dlg_Path));
            // Adds one entry per name in Prop_Anim_Array, all under the same path.
            for (int i = 0; i < PrefabName.Prop_Anim_Array.Length; ++i) {
                pro.ResList.Add (ResInfo.Create (PrefabName.Prop_Anim_Array[i], PrefabName.Prop_Anim_Path));
            }

            pro.ResList.Add (ResInfo.Create (PrefabName.TableAddFriend_Name, PrefabName.TableAddFriend_Path));
            
            if (null == pro.ResList || pro.ResList.Count <= 0) {
                _tablePrefabLoadComplete ();
                return;
            }
            
            this.AddAsyncRes (pro, true);
        }

        /// <summary>
        /// The state is set to Loaded before the event is dispatched, so listeners that read
        /// IsCommonResLoaded already see true.
        /// </summary>
        private void _commonPrefabLoadComplete(){
            this._commonResLoadState = LoadState.Loaded;
            this.g_dispatcher.Dispatch (MainEvent.CMD_COMMON_RES_ASYNC_LOAD_COMPLETE);
        }

        private void _lobbyPrefabLoadComplete(){
            this._lobbyResLoadState = LoadState.Loaded;
            this.g_dispatcher.Dispatch (MainEvent.CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE);

            CommonTool.GetTimeDeltaMs (fTime, "_lobbyPrefabLoadComplete", "all");
        }

        private void _tablePrefabLoadComplete(){
            this._tableResLoadState = LoadState.Loaded;
            this.g_dispatcher.Dispatch (MainEvent.CMD_TABLE_RES_ASYNC_LOAD_COMPLETE);
        }




    }
}
