/*
 * Holds shared startup and session state as plain auto-properties with no logic, validation or
 * change notification. Each flag starts false and the reference-typed members start null until a
 * caller assigns them. Nothing here ties one property to another, so keeping them consistent is
 * left to callers.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Login;

namespace ObdaVel.Main
{
    public class MainEnviormentModel : IMainEnviromentModel
    {       
        public bool bNativeResCheckSuc
        {
            get;
            set;
        }

        public string completeLoadBundleSceneName 
        {
            get;
            set;
        }
        public bool completeLoadBundleInMain
        {
            get;
            set;
        }

        public bool completeLoadBundleHotUpdate
        {
            get;
            set;
        }
        public bool completeLoadAllBundle
        {
            get;
            set;
        }
        public bool completePatchUpdate
        {
            get;
            set;
        }
        /// <summary>
        /// Stores a whole dispatcher event object, so a reader gets both its type and its data
        /// payload.
        /// </summary>
        public IEvent evtForApplyLogin
        {
            get;
            set;
        }
        public stCSGuideData cSGuideData
        {
            get;
            set;
        }
        public bool HasRummyGuidance
        {
            get;
            set;
        }

    }
}
