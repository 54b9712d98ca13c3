/*
 * Acts as the scene's root view: it builds and launches the main IoC context, then drives
 * per-frame services and forwards Unity lifecycle callbacks as dispatcher events. Awake launches
 * the context and wires the HTTP service to its dispatcher. Start then announces scene entry, and
 * OnDestroy announces scene exit. Update ticks the task scheduler and the data-center service
 * every frame. Pause and resume become background and foreground events, and the foreground event
 * carries the elapsed time. Loading helpers are shared through static properties, so every
 * instance sees the same ones.
 */
using System;
using UnityEngine;
using ObdaVel.Main;
using ObdaVel.Utils;
using strange.extensions.context.impl;
using strange.extensions.context.api;
using ObdaVel.Pattern;
using ObdaVel.HttpService;
using ObdaVel.DCenter;
using Gaple;
using ObdaVel.Audio;
using ObdaVel.DebugMgr;

namespace ObdaVel.Main
{
    public class SceneInfo
    {
        public ContextView rootView;
        public string sceneName;
        public SceneInfo(ContextView _rootView, string _sceneName)
        {
            rootView = _rootView;
            sceneName = _sceneName;
        }
    }

    public class MainRoot:ContextView 
    {
        private static long sTimeTick = 0;
        public static long TimeTick
        {
            get
            {
                return sTimeTick;
            }
        }
        /// <summary>
        /// Set only at the end of Awake, so pause events that arrive before launch and service
        /// setup finish are not dispatched.
        /// </summary>
        private bool isContextInitFinished;
        private static LoadResourcePrefabHelper sLoadResourcePrefabHelper;
        public static LoadResourcePrefabHelper LoadResourcePrefabHelper
        {
            get
            {
                return sLoadResourcePrefabHelper;
            }
            set
            {
                sLoadResourcePrefabHelper = value;
            }
        }
        private static AssetsLodHelper sAssetsLoadHelper;
        public static AssetsLodHelper AssetsLoadHelper
        {
            get
            {
                return sAssetsLoadHelper;
            }
            set
            {
                sAssetsLoadHelper = value;
            }
        }
        
        void Awake()
        {
            BuglyInit.InitBuglySDK();
            // With MANUAL_LAUNCH the context does not start itself, so Launch must run before the
            // dispatcher is handed to the HTTP service.
            context = new MainContext(this,ContextStartupFlags.MANUAL_LAUNCH);
            context.Launch ();
            PropertyInfoHttpService._instance.Init(context.dispatcher);
            isContextInitFinished = true;
        }

        void Start()
        {
            // Unity calls Start after Awake, so the context is already launched here.
            context.dispatcher.Dispatch(MainEvent.EVENT_ENTER_SCENE_START, new SceneInfo(this,"MainRoot"));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // This runs after base teardown, with a new SceneInfo carrying the same scene name as
            // the entry event.
            context.dispatcher.Dispatch(MainEvent.EVENT_OUT_SCENE_DESTROY, new SceneInfo(this,"MainRoot"));
        }

        private void Update()
        {
            // If the task scheduler throws, the data-center update is skipped for that frame and
            // the error is logged.
            try
            {
                Singleton<ObdaVel.Pattern.TaskSchedule.TaskSchedule>.Instance.MoveNext();
                DCenterService.GetInstance().Update(Time.deltaTime);
            }
            catch (Exception e)
            {
                TFDebugLog.Error(e);
            }
        }

        /// <summary>
        /// A value of -1 marks that no pause has been recorded yet.
        /// </summary>
        private long m_enterBackgroundTime = -1;
        void OnApplicationPause(bool pauseStatus)
        {
            try
            {
                if (pauseStatus)
                {
                    m_enterBackgroundTime = FormatTime.CurrentDateTimeToTime_T();
                    if (context.dispatcher != null && isContextInitFinished)
                    {
                        context.dispatcher.Dispatch(MainEvent.EVENT_APPLICATION_DID_ENTER_BACKGROUND);
                    }
                }                
                else
                {
                    long curTimeTick = FormatTime.CurrentDateTimeToTime_T();
                    // Example: pause at 1000 and resume at 1060 give dt = 60. A resume with no
                    // earlier pause gives the current time plus one.
                    long dt = curTimeTick - m_enterBackgroundTime;
                    if (context.dispatcher != null && isContextInitFinished)
                    {
                        context.dispatcher.Dispatch(MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, dt);//前台通知需要一个参数
                    }
                }
            }
            catch (Exception ex)
            {                
                TFDebugLog.Exception(ex);
            }
        }

        public XLuaService GetXLuaService()
        {
            // If the context is not a MainContext, the cast yields null and GetComponent throws.
            // If the registered service is a different IXLuaService implementation, the method
            // returns null.
            MainContext mainContext = this.context as MainContext;
            XLuaService xluaService = mainContext.GetComponent<IXLuaService>() as XLuaService;
            return xluaService;
        }     
    }
}
