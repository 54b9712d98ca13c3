/*
 * Contract for the rummy tutorial message proxy, exposing only Init, so any setup goes through
 * that one call.
 */
using UnityEngine;
using strange.extensions.mediation.api;
using strange.extensions.injector.api;

using strange.extensions.context.api;

using ObdaVel.Public;
using ObdaVel.Personal;
using ObdaVel.Table;

using ObdaVel.Utils;

using ObdaVel.Table.Rummy;
using ObdaVel.RummyGuidance;
using GG_GameMsg;

namespace ObdaVel.RummyGuidance
{
    public interface IRummyGuidanceMsgProxy
    {
        void Init();
    }
}
