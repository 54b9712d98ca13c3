/*
 * Logout contract: callers pass the scene they are leaving, and the Facebook clear flag defaults
 * to true.
 */
using System;
using strange.extensions.mediation.api;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Facebook.Unity;


#pragma warning disable 612
namespace ObdaVel.OnlineState
{
    public interface ILogoutHelper
    {
        void Logout(SceneType currentScene, bool clearFB = true);
    }
}
