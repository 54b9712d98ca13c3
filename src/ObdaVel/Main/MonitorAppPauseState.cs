/*
 * Tracks when the app goes to the background and returns. On pause it stores the current time and
 * dispatches a background event. On resume it dispatches a foreground event that carries the time
 * spent away. The injected dispatcher must be set before Unity delivers the first pause callback.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Utils;

namespace ObdaVel.Main
{
    public class MonitorAppPauseState : MonoBehaviour {

        /// <summary>
        /// Holds -1 until the first pause. A resume that comes before any pause reports timeNow + 1
        /// as the interval.
        /// </summary>
        private long mEnterBackgroundTime = -1;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                this.mEnterBackgroundTime = FormatTime.CurrentDateTimeToTime_T();
                this.dispatcher.Dispatch(MainEvent.EVENT_APPLICATION_DID_ENTER_BACKGROUND);
            }
            else
            {
                long timeNow = FormatTime.CurrentDateTimeToTime_T();
                // The interval is in whatever unit FormatTime returns, because both timestamps
                // come from the same call.
                long foreGroundIntervalTime = timeNow - this.mEnterBackgroundTime;
                this.dispatcher.Dispatch(MainEvent.EVENT_APPLICATION_WILL_ENTER_FOREGROUND, foreGroundIntervalTime);
            }
        }
    }
}
