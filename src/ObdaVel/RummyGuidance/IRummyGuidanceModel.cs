/*
 * Holds the player's own user info for the rummy tutorial through a setter and getter pair.
 */
using UnityEngine;

using strange.extensions.injector.api;

using ObdaVel.Personal;

namespace ObdaVel.RummyGuidance
{
    public interface IRummyGuidanceModel
    {
        void SetGuidanceSelfUserInfo(UserBaseInfo info);

        UserBaseInfo GetGuidanceSelfUserInfo();
    }
}
