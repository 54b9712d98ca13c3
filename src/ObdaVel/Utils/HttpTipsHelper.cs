/*
 * Turns a failed HTTP response into user feedback: a disconnected network opens a dialog, other
 * network errors show a localized top tip. Instance is created eagerly.
 */
using System;
using System.  Collections.  Generic;
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Http;

namespace ObdaVel.Utils
{
    public class HttpTipsHelper
    {
        private static readonly HttpTipsHelper _instance = new HttpTipsHelper();
        public static HttpTipsHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Disconnection is checked first, so it gets only the dialog. True means feedback was
        /// shown; exceptions are logged and give false.
        /// </summary>
        public static bool ChekHttpRespNetworkFailed(HttpResponseData resp)
        {
            try
            {
                if (HttpClientHelper.IsNetworkDisconnected(resp))
                {
                    NetworkErrorTipsHelper.Instance.ShowNetworkDisconnectDlg();
                    return true;
                }
                else if (HttpClientHelper.IsNetworkError(resp))
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2);
                    return true;
                }

                return false;
            }
            catch (System.Exception ex)
            {
                Gaple.TFDebugLog.Exception(ex);
                return false;
            }
        }
    }
}
