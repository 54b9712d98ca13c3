/*
 * Boots the main context. It sets the release logging switches, loads the main configuration, and
 * hands the dispatcher and scene status to the data-center service, LoadSceneSequence and the
 * prefab helper. It then sets the sign and payment encryption keys, configures the HTTP client
 * from the main config, and initializes the loading, audio, resource, guidance and diamond-winner
 * helpers. The Login scene is requested through LOAD_SCENE once the main bundles are loaded,
 * either right away or on EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN. The command stays retained until
 * EVENT_LOGIN_SCENE_ENTER, when it initializes the data-center message handler and releases
 * itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using strange.extensions.command.impl;
using strange.extensions.context.api;

using ObdaVel.Audio;
using ObdaVel.DCenter;
using ObdaVel.GameCfg;
using ObdaVel.Http;
using ObdaVel.LoadRes;
using ObdaVel.Public;
using ObdaVel.RummyGuidance;
using ObdaVel.DiamondWinner;

using ObdaVel.UI;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Basement;
using ObdaVel.Basement.Security;

namespace ObdaVel.Main
{
    public class StartMainCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IDCenterServiceMsgHandler DcMsgHandler
        {
            get;
            set;
        }

        [Inject]
        public IMainEnviromentModel mainModel
        {
            get;
            set;
        }

        [Inject]
        public IXLuaService xluaService
        {
            get;
            set;
        }

        [Inject]
        public IAudioHelper AudioHelper { get; set; }

        [Inject]
        public ILoadingHelper m_loadingHelper { get; set; }

        [Inject]
        public ILoadResourceMgr m_loadMgr { get; set; }

        [Inject]
        public ISceneStatus _gSceneStatus { get; set; }

        [Inject]
        public IRummyGuidanceMsgProxy m_guidanceProxy { get; set; }

        [Inject]
        public IDiamondWinnerNetMsgProxy m_diamondWinnerProxy { get; set; }

        public override void Execute()
        {
            // log level
            ReleaseConfig.SetLogLevel(LogType.Assert);
            ReleaseConfig.G_LogExceptionSwitch = true;
            ReleaseConfig.G_LogProfilerSwitch = false;
            ReleaseConfig.G_LogDebugSwitch = false;
            ReleaseConfig.G_TestServerSwitch = false;

            // 判断测试服务器发布环境
            ReleaseConfig.G_TestServerSwitch = false;

            ReleaseConfig.SetLogLevel(LogType.Assert);

            // MainConfig is initialized first because the language, HTTP config and formatting
            // steps below all read from it.
            MainConfig.Instance.Init();

            DCenterService.GetInstance().SetGlobalDispatcher(dispatcher);
            // LoadSceneSequence must be listening before OpenBundleScenes dispatches LOAD_SCENE
            // further down, so that it receives the Login request.
            LoadSceneSequence.Instance.Init(dispatcher, _gSceneStatus);
            LoadResourcePrefabHelper.Instance().SetContextView(contextView);
            // Retained so _onLoginSceneEnter can still run after Execute returns; Release is
            // called there.
            Retain();

            // 等待登录场景加载完毕且显示纯色背景之后
            dispatcher.AddListener(MainEvent.EVENT_LOGIN_SCENE_ENTER, _onLoginSceneEnter);

            // The config's language int is cast to LANGUAGE_TYPE; the same int also feeds the HTTP
            // config and FormatUtility below.
            Language.Instance.SetLanguageType((LANGUAGE_TYPE)MainConfig.Instance.LanVInt);

            // salt and encrypt key for sign
            TFEncrypt.SetEncryptKey("ENCRYPT_KEY_PLACEHOLDER");
            // salt and encrypt key for payment
            TFEncrypt.SetPayEncryptKey("PAY_ENCRYPT_KEY_PLACEHOLDER");

            // init
            HttpClientHelper.GetInstance().Init();
            // Every value comes from MainConfig after its Init above, except the Imei, which comes
            // from DeviceInfo; the three decrypt flags are all set to true.
            HttpClientHelper.SetConfig(new HttpClientHelper.HttpConfig
            {
                ApiVInt = MainConfig.Instance.ApiVInt,
                Imei = DeviceInfo.Imei,
                LanVInt = MainConfig.Instance.LanVInt,
                ChannelInt = MainConfig.Instance.ChannelInt,
                VersionInt = MainConfig.Instance.VersionInt,

                CurrentDomain = MainConfig.Instance.CurrentDomain,

                PhpApiDir = MainConfig.Instance.PhpApiDir,
                PhpApiEntry = MainConfig.Instance.PhpApiEntry,

                PhpPayApiDir = MainConfig.Instance.PhpPayApiDir,
                PhpPayApiEntry = MainConfig.Instance.PhpPayApiEntry,

                UseDecryptForCommRes = true,
                UseDecryptForPayRes = true,
                UseDecryptForReq = true,
            });

            FormatUtility.SetLanguageVersion(MainConfig.Instance.LanVInt);

            // init loading window
            m_loadingHelper.Init();

            // init audio
            AudioHelper.Init();

            // init load src helper
            GameObject goLoadSrcHelper = contextView;
            // The resource manager receives the context view as its host object and is passed to
            // its own Init.
            m_loadMgr.Init(goLoadSrcHelper, m_loadMgr);

            // 初始化游戏中指引Proxy
            m_guidanceProxy.Init();

            // 初始化钻石保险箱网络协议
            m_diamondWinnerProxy.Init();

            // 触摸操作
            Input.multiTouchEnabled = false;

            // There are two paths to the Login scene. If the bundles are not loaded yet, it waits
            // for the completion event; if the patch page already loaded them, it opens now.
            if (!mainModel.completeLoadBundleInMain)
            {
                // add listener get notify when main scene's bundles loaded
                dispatcher.AddListener(MainEvent.EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN, OpenBundleScenes);
            }
            else   // 下载补丁页首先下载bundle则在此处加载
            {
                OpenBundleScenes();
            }
            // This listener is added here and is not removed by this command, not even in
            // _onLoginSceneEnter.
            dispatcher.AddListener(MainEvent.CMD_ADD_TO_GAMESCENE, _cmdAddToGameScene);
        }

        /// <summary>
        /// Returns early if called before loading is done, which leaves the listener in place. Once
        /// the bundles are loaded it removes the listener, so Login is requested only once.
        /// </summary>
        private void OpenBundleScenes()
        {
            if (!mainModel.completeLoadBundleInMain)
            {
                return;
            }
            dispatcher.RemoveListener(MainEvent.EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN, OpenBundleScenes);

            LoadSceneParam param = new LoadSceneParam();
            param.strName = "Login";
            param.loadMode = LoadSceneMode.Additive;
            // Goes through LoadSceneSequence. It is additive with no strReplace, so nothing is
            // unloaded.
            dispatcher.Dispatch(MainEvent.LOAD_SCENE, param);
        }
        
        /// <summary>
        /// Reparents the event's GameObject under Layer_Root and resets its local position,
        /// rotation and scale. For UI objects, zero offsets make the RectTransform fill its anchor
        /// rectangle. Non-GameObject data or a missing Layer_Root leaves everything unchanged.
        /// </summary>
        private void _cmdAddToGameScene(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            GameObject goChild = evt.data as GameObject;
            if (null != goChild)
            {
                Transform trLayer = contextView.transform.Find("Layer_Root");
                if (null != trLayer)
                {
                    goChild.transform.SetParent(trLayer);
                    goChild.transform.localPosition = Vector3.zero;
                    goChild.transform.localEulerAngles = Vector3.zero;
                    goChild.transform.localScale = Vector3.one;

                    RectTransform rct = goChild.GetComponent<RectTransform>();
                    if (null != rct)
                    {
                        rct.offsetMin = Vector2.zero;
                        rct.offsetMax = Vector2.zero;
                    }
                }
            }
        }
        
        /// <summary>
        /// Removes itself first so it runs only once, then does the deferred init and balances the
        /// Retain from Execute.
        /// </summary>
        private void _onLoginSceneEnter(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            dispatcher.RemoveListener(MainEvent.EVENT_LOGIN_SCENE_ENTER, _onLoginSceneEnter);
            Init();
            Release();
        }
        
        private void Init()
        {
            //监听系统消息
            DcMsgHandler.Init();
        }

        /// <summary>
        /// 初始化Lua环境
        /// </summary>
        private void _initLua()
        {
            if (!mainModel.completePatchUpdate || !mainModel.completeLoadBundleHotUpdate)
                return;
            dispatcher.RemoveListener(MainEvent.NATIVE_PATCH_COMPLETE, _initLua);
            xluaService.Init();
            xluaService.StartMain();
        }

    }
}
