/*
 * Loads asset bundles per scene, as chosen by the serialized SceneName. "Main" loads file bundles
 * synchronously, then async ones, then removes its own mediator and view. "Login" resets state
 * when coming back from the lobby and loads hot-update bundles first. The async login pass is
 * started later by the mediator through LoadBundleAsyncInLogin. Each phase sets a completion flag
 * on mainModel and dispatches an event on the context dispatcher. Each finished bundle is also
 * announced by name with EVENT_FINISH_LOAD_A_BUNDLE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Public;


namespace ObdaVel.Main
{
    public class BundlesLoadConfigView : EventView
    {
        //平常加载的Bundle列表
        public string SceneName = string.Empty;
        /// <summary>
        /// Loaded before bundleConfigList in Login. It is unloaded by UnloadAllBundles but not by
        /// OnDestroy.
        /// </summary>
        public List<BundleConfig> hotUpdateConfigList = new List<BundleConfig>();
        public List<BundleConfig> bundleConfigList = new List<BundleConfig>();

        /// <summary>
        /// Rebuilt from bundleConfigList by classifyBundle. Both lists are private, so they are not
        /// edited in the inspector.
        /// </summary>
        private List<BundleConfig> syncBundleConfigList = new List<BundleConfig>();
        private List<BundleConfig> asyncBundleConfigList = new List<BundleConfig>();

        /// <summary>
        /// Injected by CONTEXT_DISPATCHER, so completion events reach listeners across the whole
        /// context.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        protected override void Start()
        {
            base.Start();

            // Splits the configs before the switch so Main has its sync and async lists ready.
            classifyBundle();

            // Any other SceneName only classifies and loads nothing.
            switch (SceneName)
            {
                case "Main":
                    LoadBundleSync();
                    LoadBundleAsyncInMain();
                    break;
                case "Login":
                    UpdateSceneNames usn = GlobalUpdateInfo.Instance.GetUpdateSceneName();
                    if (usn == UpdateSceneNames.Lobby)
                    {
                        // Returning from the lobby clears earlier bundles, resources and the
                        // loading and audio objects before the hot-update pass.
                        resetData();
                    }
                    loadBundleOfHotUpdate();
                    break;
            }
        }

        private void resetData()
        {
            // Clearing the flag makes the mediator ignore the native-check event until hot-update
            // loading completes again.
            mainModel.completeLoadBundleHotUpdate = false;

            //清理bundle
            UnloadAllBundles(true);
            //清理加载资源
            LoadRes.LoadResourceMgr.Instance._unloadAllLoadedRes();
            //清理loading helpTip 音频
            DestroyImmediate(UI.LoadingHelper.Instance.m_Loading, true);
            // The true flag allows destroying asset objects, not just scene instances.
            DestroyImmediate(Audio.AudioHelper.Instance.m_audio, true);
        }

        /// <summary>
        /// 分类bundle，根据bundle的类型来区分
        /// </summary>
        private void classifyBundle()
        {
            syncBundleConfigList.Clear();
            asyncBundleConfigList.Clear();

            IEnumerator iter = bundleConfigList.GetEnumerator();
            while (iter.MoveNext())
            {
                BundleConfig bundleConfig = iter.Current as BundleConfig;
                // A null entry throws at this switch. LoadFromMemory configs go into neither list,
                // so this view never loads them.
                switch (bundleConfig.bundleLoadType)
                {
                    case BundleLoadType.LoadFromFile:
                        syncBundleConfigList.Add(bundleConfig);
                        break;
                    case BundleLoadType.LoadFromFileAsync:
                        asyncBundleConfigList.Add(bundleConfig);
                        break;
                    case BundleLoadType.LoadFromMemory:
                        break;
                }
            }
        }

        private void loadBundleOfHotUpdate()
        {
            // An empty hot-update list completes at once, with the same flag and event as the
            // async completion.
            if (hotUpdateConfigList.Count > 0)
            {
                AssetsLodHelper.Instance().LoadBundlesAsync(hotUpdateConfigList, onFinishLoadABundle, onCompleteLoadBundleHotUpdate);
            }
            else
            {
                mainModel.completeLoadBundleHotUpdate = true;
                g_dispatcher.Dispatch(MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE);
            }
        }

        /// <summary>
        /// 同步加载场景里的bundle
        /// </summary>
        private void LoadBundleSync()
        {
            // Each file load runs synchronously, in list order, before any async load starts.
            IEnumerator syncIter = syncBundleConfigList.GetEnumerator();
            while (syncIter.MoveNext())
            {
                BundleConfig bundleConfig = syncIter.Current as BundleConfig;
                AssetsLodHelper.Instance().LoadBundleFromFile(bundleConfig);
            }
        }

        /// <summary>
        /// 异步加载Main里的bundle
        /// </summary>
        public void LoadBundleAsyncInMain()
        {
            if (asyncBundleConfigList.Count > 0)
            {
                AssetsLodHelper.Instance().LoadBundlesAsync(asyncBundleConfigList, onFinishLoadABundle, onCompleteLoadBundleInMain);
            }
            else
            {
                // Unity's Destroy is deferred to the end of the frame, so the flag and event below
                // still run after this call.
                removeMainConfig();
                mainModel.completeLoadBundleInMain = true;
                g_dispatcher.Dispatch(MainEvent.EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN);
            }
        }

        private void removeMainConfig()
        {
            // Removes both the mediator and this view. The view's OnDestroy then unloads bundles
            // marked IsUnloadOnDestroy.
            BundlesLoadConfigMediator blcm = this.gameObject.GetComponent<BundlesLoadConfigMediator>();
            if (null != blcm)
            {
                Destroy(blcm);
            }
            BundlesLoadConfigView blcv = this.gameObject.GetComponent<BundlesLoadConfigView>();
            if (null != blcv)
            {
                Destroy(blcv);
            }
        }

        /// <summary>
        /// 异步加载Login里的bundle
        /// </summary>
        public void LoadBundleAsyncInLogin()
        {
            // Only a Login view continues; the mediator calls this on every native-check event.
            if (SceneName != "Login")
                return;

            // Classifies again so the lists match bundleConfigList at the time of the call.
            classifyBundle();

            LoadBundleSync();

            if (asyncBundleConfigList.Count > 0)
            {
                AssetsLodHelper.Instance().LoadBundlesAsync(asyncBundleConfigList, onFinishLoadABundle, onCompleteLoadBundleInLogin);
            }
            else
            {
                mainModel.completeLoadAllBundle = true;
                g_dispatcher.Dispatch(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE);
            }
        }

        private void onFinishLoadABundle(string fBundleName)
        {
            g_dispatcher.Dispatch(BundleEvent.EVENT_FINISH_LOAD_A_BUNDLE, fBundleName);
        }

        /// <summary>
        /// Order matters: the flag and event go out before this component schedules its own
        /// removal.
        /// </summary>
        private void onCompleteLoadBundleInMain()
        {
            mainModel.completeLoadBundleInMain = true;
            g_dispatcher.Dispatch(MainEvent.EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN);
            removeMainConfig();
        }

        private void onCompleteLoadBundleInLogin()
        {
            mainModel.completeLoadAllBundle = true;
            g_dispatcher.Dispatch(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE);
        }

        private void onCompleteLoadBundleHotUpdate()
        {
            mainModel.completeLoadBundleHotUpdate = true;
            g_dispatcher.Dispatch(MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only bundles flagged IsUnloadOnDestroy are unloaded. Hot-update bundles are left
            // loaded.
            IEnumerator iter = bundleConfigList.GetEnumerator();
            while (iter.MoveNext())
            {
                BundleConfig bundleConfig = iter.Current as BundleConfig;
                if (bundleConfig != null)
                {
                    if (bundleConfig.IsUnloadOnDestroy)
                    {
                        AssetsLodHelper.Instance().UnloadAssetBundle(bundleConfig.BundleName);
                    }
                }
            }
        }
        /// <summary>
        /// Unloads every bundle in both lists regardless of IsUnloadOnDestroy, passing isThrough to
        /// each unload.
        /// </summary>
        public void UnloadAllBundles(bool isThrough)
        {
            IEnumerator iter1 = hotUpdateConfigList.GetEnumerator();
            while (iter1.MoveNext())
            {
                BundleConfig bundleConfig = iter1.Current as BundleConfig;
                if (bundleConfig != null)
                {
                    AssetsLodHelper.Instance().UnloadAssetBundle(bundleConfig.BundleName, isThrough);
                }
            }

            IEnumerator iter = bundleConfigList.GetEnumerator();
            while (iter.MoveNext())
            {
                BundleConfig bundleConfig = iter.Current as BundleConfig;
                if (bundleConfig != null)
                {
                    AssetsLodHelper.Instance().UnloadAssetBundle(bundleConfig.BundleName, isThrough);
                }
            }
        }
    }

    /// <summary>
    /// Serializable so each entry can be edited in the inspector. Entries load asynchronously from
    /// file unless set otherwise.
    /// </summary>
    [System.Serializable]
    public class BundleConfig
    {
        public string BundleName;
        public string BundlePath = string.Empty;
        public bool IsUnloadOnDestroy;
        public BundleLoadType bundleLoadType = BundleLoadType.LoadFromFileAsync;
    }
}
