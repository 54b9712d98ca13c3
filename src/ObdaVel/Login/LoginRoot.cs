/*
 * Unity entry component for the login scene. Awake creates a LoginContext with manual launch, and
 * Start launches it and dispatches the scene-entry event. Launching in Start means START, and
 * therefore StartLoginCommand, runs after the scene's Awake calls. OnDestroy dispatches the
 * scene-exit event through the same context dispatcher.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;

namespace ObdaVel.Login
{
    public class LoginRoot : ContextView
    {

        private void Awake()
        {
            context = new LoginContext(this, ContextStartupFlags.MANUAL_LAUNCH);
        }

        void Start()
        {
            context.Launch();

            ((MVCSContext)context).dispatcher.Dispatch(MainEvent.EVENT_ENTER_SCENE_START, new SceneInfo(this, "LoginRoot"));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            ((MVCSContext)context).dispatcher.Dispatch(MainEvent.EVENT_OUT_SCENE_DESTROY, new SceneInfo(this, "LoginRoot"));
        }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }
    }
}
