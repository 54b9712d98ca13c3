/*
 * The scene root MonoBehaviour for the rummy guidance. Awake creates the context with manual
 * launch, and Start launches it and announces scene entry. Update ticks the game timer with the
 * frame delta, and OnDestroy announces scene exit after the base cleanup.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

using ObdaVel.Main;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceRoot : ContextView
    {

        public RummyGuidanceRoot()
        {

        }

        [Inject]
        public IGameTimer gameTimer
        {
            get;
            set;
        }

        private void Awake()
        {

            context = new RummyGuidanceContext(this, ContextStartupFlags.MANUAL_LAUNCH);

        }

        private void Update()
        {
            // gameTimer can be null, for example before injection, and those frames skip the tick.
            if (gameTimer != null)
            {
                gameTimer.Update(Time.deltaTime);
            }
        }

        void Start()
        {
            context.Launch();
            (context as MVCSContext).dispatcher.Dispatch(MainEvent.EVENT_ENTER_SCENE_START, new SceneInfo(this, "RummyGuidanceRoot"));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            (context as MVCSContext).dispatcher.Dispatch(MainEvent.EVENT_OUT_SCENE_DESTROY, new SceneInfo(this, "RummyGuidanceRoot"));
        }
    }
}
