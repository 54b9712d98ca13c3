/*
 * Shows or hides the login button and starts visitor or Facebook login by dispatching
 * CMD_USER_LOGIN on the context dispatcher. It also talks to the Android activity through
 * AndroidJavaObject. On Start it caches the current Unity player activity and, after a one-frame
 * delay, calls onCloseLogoActivity on it. Visitor login first asks the activity to check a storage
 * permission, passing this GameObject's name and JavaBackHasGuestPower as the callback; only a "0"
 * reply continues the login. The mediator drives refresh, StopLoading and ResetUI in response to
 * login events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.HttpService;
using ObdaVel.Utils;
using ObdaVel.Login;
using ObdaVel.Public;
using ObdaVel.Main;
using ObdaVel.UI;
using Gaple;

namespace ObdaVel.Login
{
    public class LoginPanelView : EventView
    {
        #region life cycle function

        /// <summary>
        /// Login commands go through the context-wide dispatcher, not the view's own dispatcher.
        /// </summary>
        [Inject (ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject (ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public IMainEnviromentModel mainEnv { get; set; }

        // button游客登录按钮
        public GameObject Login_Btn = null;

        // android java instance
        private AndroidJavaObject m_activity = null;

        private ClickListenerEvent.VoidDelegate function;

        // request login count
        private float requestLoginCountTime = 15;
        /// <summary>
        /// 弹出网络错误框时的时间
        /// </summary>
        private int popNetErrorWindowTime = 10;
        // if request login timeout,it can be attempted to reconnect times;
        public int attemptReconnectTime = 3;
        private float loginPanelMaskTime = 1.5f;

        protected override void Start()
        {
            base.Start();

            _Init();
        }

        #endregion

        #region Start Initial

        public void refresh(bool bShow)
        {
            ShowLoginBtn(bShow);
        }

        private void _Init()
        {
            // Replaces the field's default of 15 with the shared login timeout.
            requestLoginCountTime = LoginModel.LOGIN_TRY_TIMEOUT_SECONDES;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The cached activity is later used by onCloseLogoActivity; the permission check
            // fetches it again.
            m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            HideAndroidSplash();
        }

        #endregion


        #region Button Event
        public void ShowLoginBtn(bool bShow)
        {
            if (null == Login_Btn)
            {
                TFDebugLog.Error("LoginPanelView:ShowLoginBtn,Login_Btn is null!");
                return;
            }

            Login_Btn.SetActive(bShow);
        }

        public void HideAndroidSplash()
        {
            // The delay is one frame at the target rate. For example, a rate of 60 gives about
            // 0.0167 seconds.
            float TimeDelay = 1.0f / Application.targetFrameRate;
            StartCoroutine(onCloseLogoActivity(TimeDelay));
        }

        IEnumerator onCloseLogoActivity(float delayTime)
        {
            yield return Yielders.GetWaitForSeconds(delayTime);
            // Relies on m_activity having been set in _Init before this coroutine resumes.
            m_activity.Call("onCloseLogoActivity");
        }

        /// <summary>
        /// 游客入口
        /// </summary>
        public void OnClickGuest()
        {
            // Guest login does not start here; it waits for the permission answer in
            // JavaBackHasGuestPower.
            JavaCallJudgeHaspermission();
        }

        private void GuestLogin()
        {
            // The button is hidden before dispatching; on failure the mediator calls ResetUI to
            // show it again.
            ShowLoginBtn(false);

            g_dispatcher.Dispatch(GameCMD.CMD_USER_LOGIN, UserAccountType.USER_TYPE_VISITOR);
            // 启动全局监测
            g_dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, (int)ObdaVel.HttpService.NetPingEnum.enmEWIFI);
        }

        private void JavaBackHasGuestPower(string code)
        {
            // Only the exact string "0" counts as granted. Any other value shows the
            // permission-failed tip and leaves the button as it is.
            if (code.Equals("0"))
                GuestLogin();
            else
            {
                string msg = Language.Instance.getStringWithKey("CommonTips.UserLoginPermissionFailed");
                TipsHelper.Instance.ShowTips(msg, CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2f);
            }
        }

        private void JavaCallJudgeHaspermission()
        {
            try
            {
                // The order is: receiving object name, two callback method names, then the
                // permission label.
                string[] methodParas = { gameObject.name, "JavaBackHasGuestPower", "JavaBackHasGuestPower", "EXTERNAL_STORAGE" };
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("JudgeHaspermission", methodParas);
            }
            catch (System.Exception e)
            {
                // Failures are only logged, so no tip appears and the guest login never starts.
                TFDebugLog.Exception(e);
            }
        }

        public void OnClickFaceBook()
        {
            ShowLoginBtn(false);

            // Unlike the guest path, Facebook login skips the permission check and dispatches
            // straight away.
            g_dispatcher.Dispatch(GameCMD.CMD_USER_LOGIN, UserAccountType.USER_TYPE_FACEBOOK);
            // 启动全局监测
            g_dispatcher.Dispatch(ObdaVel.HttpService.DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, (int)ObdaVel.HttpService.NetPingEnum.enmEWIFI);
        }

        public void OnClickSwitchGame()
        {
        }

        #endregion

        public void StopLoading()
        {
            LoadingHelper.Instance.HideLoading(true);
        }

        /// <summary>
        /// 重置UI
        /// </summary>
        public void ResetUI()
        {
            // Resetting the UI currently just makes the login button visible again.
            ShowLoginBtn(true);
        }
    }
}
