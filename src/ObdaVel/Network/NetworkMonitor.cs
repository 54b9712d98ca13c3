/*
 * Defines a coarse network quality level and session error codes, where zero means success and
 * each failure has its own negative number.
 */
using strange.extensions.mediation.api;
using ObdaVel.Http;
using ObdaVel.UI;
using UnityEngine;

using strange.extensions.injector.api;
using UnityEngine.EventSystems;
// ReSharper disable Unity.ExpensiveInitialization

namespace ObdaVel.Network
{
    public enum NetworkStateLevel
    {
        WORST,
        BAD,
        GOOD,
        /// <summary>
        /// DISCONNECTED is 3, after GOOD, so numeric comparisons on the level do not rank it as the
        /// worst.
        /// </summary>
        DISCONNECTED
    }

    public enum SessionErrorCode
    {
        Success = 0,
        ReconnectFailed = -1,
        ReconnectClosed = -2,
        Other = -3,
        InvalidHostIP = -4,
        InvalidHostPort = -5,
        InvalidClientHandler = -6,
        InitFailed = -7,
        DelayForReconnectFailed = -8,
        ReconnectTimeout = -9,
        HeartbeatTimeout = -10,
        SendFailed = -11,
        CreateRakInstanceFailed = -12,
    }
}
