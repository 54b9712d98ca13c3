/*
 * Starts the login scene on the context's START event, which is bound to run only once. Execute
 * points the prefab loader and the network-error helper at this context, hides the loading screen,
 * announces scene entry and registers bundle listeners. It also shows any pending table-disconnect
 * notice or logged-in-elsewhere notice. When the common bundle loads, the shared resource pools
 * and dialogs are set up. Once the hot-update bundle is loaded, the login command is initialised
 * and the native resource check is started or skipped.
 */
using Gaple.Table;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.UI.CommonPopUp;
using UnityEngine;
using ObdaVel.Basement;
using ObdaVel.LoadRes;
using PathologicalGames;
using ObdaVel.Main;
using ObdaVel.Public;
using ObdaVel.Lobby;
using ObdaVel.Utils;

namespace ObdaVel.Login
{
    public class StartLoginCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        [Inject]
        public IRequestLoginCommand m_loginCmd { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        /// <summary>
        /// 当前所在的场景状态
        /// </summary>
        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        public override void Execute()
        {
            // This runs first so the helpers hold this context before anything below can load a
            // prefab or show a network-error pop-up.
            _contextBindings();
            UI.LoadingHelper.Instance.HideLoading(true);

            //进入登录场景
            dispatcher.Dispatch(MainEvent.EVENT_LOGIN_SCENE_ENTER);

            Init();

            // The static flag is cleared before the dispatch, so a later entry to this scene shows
            // the network-error pop-up only if the flag is set again.
            if (NetworkStateModel.IsGotoLoginSceneByTableDisconnect)
            {
                NetworkStateModel.IsGotoLoginSceneByTableDisconnect = false;
                dispatcher.Dispatch(MainEvent.CMD_SHOW_NETWOR_ERROR_POP_WINDOW);
            }

            if (_gSceneStatus.IsEnterLoginShowElseWhere)
            {
                // Clearing the flag first limits the logged-in-elsewhere notice to one showing per
                // time it is set.
                _gSceneStatus.IsEnterLoginShowElseWhere = false;
                PopParam temp = new PopParam();
                temp.content = Language.Instance.getStringWithKey("CommonPopView.commonAccountLoginRepeatTips");
                temp.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
                CommonPopHelper.Instance.ShowCommonPopUp(temp);
            }
        }

        /// <summary>
        /// _InitCommonPanel runs only when ENENT_COMPLETE_LOAD_BUNDLE is dispatched after this
        /// point. The hot-update step checks completeLoadBundleHotUpdate and either runs
        /// immediately or waits for EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE.
        /// </summary>
        private void Init()
        {
            dispatcher.AddListener(MainEvent.ENENT_COMPLETE_LOAD_BUNDLE, _InitCommonPanel);
            if (!mainModel.completeLoadBundleHotUpdate)
            {
                dispatcher.AddListener(MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE, _onLuanchBundleCompelte);
            }
            else
            {
                _onLuanchBundleCompelte();
            }
        }

        private void _InitCommonPanel()
        {
            _InitNonePanelCommonRes();
            m_manager.InitCommon();
            m_manager.InitPanelState();
        }

        private void _InitNonePanelCommonRes()
        {
            SpawnPool outSpawnPool = null;
            // If no pool named NonePanelCommonRes exists, nothing is set up.
            if (PoolManager.Pools.TryGetValue("NonePanelCommonRes", out outSpawnPool))
            {
                for (int i = 0; i < PrefabName.None_Panel_Common_Res_Array.Length; i++)
                {
                    string path = StringBuilderHelper.GetPathString(PrefabName.Common, PrefabName.None_Panel_Common_Res_Array[i]);
                    GameObject resGo = null;
                    // Each prefab is looked up first in LoadResourceMgr's cache. It is loaded
                    // through AssetsLodHelper only when the lookup fails or returns null.
                    bool ret = LoadResourceMgr.Instance.TryGetPrefabObj(path, out resGo);
                    if (!ret || resGo == null)
                    {
                        resGo = AssetsLodHelper.Instance().LoadAsset<GameObject>(path);
                    }
                    // Each new pool preloads one instance and has no limit on the number of
                    // instances.
                    PrefabPool pool = new PrefabPool(resGo.transform);
                    pool.limitInstances = false;
                    pool.preloadAmount = 1;
                    // A prefab that already has a pool is skipped, so repeated calls do not create
                    // duplicate pools. A new pool is both added to _perPrefabPoolOptions and
                    // created.
                    bool hasPool = outSpawnPool.GetPrefabPool(pool.prefab) == null ? false : true;
                    if (!hasPool)
                    {
                        outSpawnPool._perPrefabPoolOptions.Add(pool);
                        outSpawnPool.CreatePrefabPool(pool);
                    }
                }
            }
        }

        /// <summary>
        /// Removing the listener stops a later EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE from
        /// initialising the login command a second time.
        /// </summary>
        private void _onLuanchBundleCompelte()
        {
            dispatcher.RemoveListener(MainEvent.EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE, _onLuanchBundleCompelte);
            m_loginCmd.Init("startLoginCommand");
            startHotFix();
        }

        private void startHotFix()
        {
            if(!mainModel.completeLoadBundleHotUpdate)
            {
                return;
            }

            // With hot update on, the native resource check runs only if it has not already
            // succeeded, and the login button is hidden while it runs. An earlier success goes
            // straight to NATIVE_RES_CHECK_COMPLETE. With hot update off, both success flags are
            // set and both completion events are sent, so listeners continue as if patching and
            // the check had passed.
            if (ReleaseConfig.G_HotUpdateSwitch)
            {
                if (!mainModel.bNativeResCheckSuc)
                {
                    dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, false);
                    dispatcher.Dispatch(MainEvent.CMD_NATIVE_RES_CHECK);
                }
                else
                {
                    dispatcher.Dispatch(MainEvent.NATIVE_RES_CHECK_COMPLETE);
                }
            }
            else
            {
                mainModel.bNativeResCheckSuc = true;
                mainModel.completePatchUpdate = true;
                dispatcher.Dispatch(MainEvent.NATIVE_PATCH_COMPLETE);
                dispatcher.Dispatch(MainEvent.NATIVE_RES_CHECK_COMPLETE);
            }
        }


        private void initLoginPanel()
        {
            if(!mainModel.completeLoadBundleHotUpdate)
            {
                return;
            }
            GameObject loginPanel = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.LoginPanelName, PrefabName.LoginPanelPath, ResourceType.Root);
            loginPanel.transform.SetSiblingIndex(1);
            loginPanel.name = "LoginPanel";
        }

        /// <summary>
        /// Both helpers are accessed through Instance, so every time the login scene starts this
        /// points them at the current context view, context and dispatcher.
        /// </summary>
        private void _contextBindings()
        {
            LoadResourcePrefabHelper.Instance().SetContextView(contextView);
            NetworkErrorTipsHelper.Instance.SetContext(m_context, dispatcher);
        }
    }
}
