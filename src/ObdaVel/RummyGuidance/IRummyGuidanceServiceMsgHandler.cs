/*
 * Tutorial message handler contract with paired Init and Clear calls for setup and teardown.
 */
using UnityEngine;
using ObdaVel.Public;

using strange.extensions.injector.api;

using GG_GameMsg;

namespace ObdaVel.RummyGuidance
{
    public interface IRummyGuidanceServiceMsgHandler
    {
        void Init();
        void Clear();
    }
}
