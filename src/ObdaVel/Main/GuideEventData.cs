/*
 * Plain data holders for guide events: one event request with its wait flag and callback, one
 * guide step with a finished flag and a 2 s default tip span, and lists gathering steps and
 * callbacks.
 */
using System.Collections.Generic;

namespace ObdaVel.Main
{
    public class stGuideEventData
    {
        public GuideEventType eventType;
        public bool isDoWaitForFree;
        public ObdaVel.Http.Callback callback;
    }

    public class stCSGuideOne
    {
        public GuideEventType eventType;
        public bool isFinished;
        public float tipsTimespan = 2f;
    }

    public class stCSGuideData
    {
        public List<stCSGuideOne> CSGuideOnes = new List<stCSGuideOne>();
        public List<ObdaVel.Http.Callback> waitForGuideCallbacks = new List<ObdaVel.Http.Callback>();
        public List<ObdaVel.Http.Callback> sequenCallbacks = new List<ObdaVel.Http.Callback>();
    }
}
