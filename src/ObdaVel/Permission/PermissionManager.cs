/*
 * Parses a permission-request result string and rebroadcasts it as one event on the context's
 * shared dispatcher, carrying the request code and a granted flag.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;

using UnityEngine;
using ObdaVel.Main;
using strange.extensions.dispatcher.api;
using ObdaVel;
using Newtonsoft.Json;
namespace ObdaVel.Permission
{
    public class PermissionManager : EventView
    {
        /// <summary>
        /// Filled by injection from the context, so listeners across the context receive the event;
        /// until then it is null.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        public PermissionManager()
        {
        }


        /// <summary>
        /// Expects "code&amp;result", e.g. "3&amp;true"; only the exact text "true" counts as
        /// granted. Results whose code was never passed to CheckPermission, and malformed text,
        /// dispatch nothing.
        /// </summary>
        public void RequestPermissionsResult(string result)
        {
            string[] results = result.Split('&');
            // Only the first two parts are read, so "3&true&x" still yields code 3, granted.
            if (results.Length > 1)
            {
                string strR = results[0];
                string strResult = results[1];
                int requestCode = 0;
                if (int.TryParse(strR, out requestCode))
                {
                    if (PermissionHelper.isExistCode(requestCode))
                    {
                        // The comparison is case-sensitive: "True" counts as not granted.
                        bool isSuccess = strResult.Equals("true") ? true : false;
                        // Listeners read the payload by position: index 0 is the int code, index 1
                        // is the bool.
                        m_globalDispatcher.Dispatch(MainEvent.EVENT_REQUEST_PERMISSIONS_RESULT, new object[] { requestCode, isSuccess });
                    }
                }
            }
        }
    }
}
