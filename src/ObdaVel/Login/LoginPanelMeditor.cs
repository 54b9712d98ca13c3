/*
 * Connects the login panel view to the event bus. On registration it subscribes to the
 * button-visibility, success and failure login events and sets the initial button state; on
 * removal it unsubscribes the same handlers. A failure event carries an int code that is checked
 * against LoginErrorCode and HttpRespCode values. The code chooses one of these: a
 * network-disconnect dialog, a timeout tip, a maintenance view, a disaster-recovery view, or a
 * text looked up by code.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.HttpService;
using ObdaVel.Main;
using Gaple;
using ObdaVel.Utils;

using ObdaVel.Public;
using ObdaVel.Http;
using ObdaVel.Login;
using ObdaVel.UI;

namespace ObdaVel.Login
{
    public class LoginPanelMeditor : EventMediator
    {
        #region mediation common life cycle function

        public LoginPanelMeditor()
        {
        }

        [Inject]
        public LoginPanelView m_view { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        [Inject]
        public ILoginModel loginModel { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();

            updateListeners(true);

            // The button is shown only when the native resource check passed and either the first
            // login has finished or no auto-login is pending. For example, with the check passed,
            // first login unfinished and IsNeedAutoLogin true, the result is false and the button
            // stays hidden.
            m_view.refresh(mainModel.bNativeResCheckSuc &&
                (GlobalUpdateInfo.Instance.IsFirstLoginFinished || (false == loginModel.IsNeedAutoLogin) ));
        }


        public override void OnRemove()
        {
            // Removes the same three handlers that OnRegister added.
            updateListeners(false);
        }

        #endregion

        #region life cycle function

        /// <summary>
        /// A single list serves both adding and removing, so the two stay in step.
        /// </summary>
        private void updateListeners(bool bAdd)
        {
            dispatcher.UpdateListener(bAdd, LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, refreshView);
            dispatcher.UpdateListener(bAdd, LoginEvent.EVENT_LOGIN_SUCCESS, _onLoginSuccess);
            dispatcher.UpdateListener(bAdd, LoginEvent.EVENT_LOGIN_FAILED, _onLoginFailed);
        }

        #endregion

        #region recive & proc event

        /// <summary>
        /// 按钮可见
        /// </summary>
        /// <param name="evt"></param>
        public void refreshView(IEvent evt)
        {
            // A missing event or missing data defaults to visible. Any data that is not a bool
            // makes the cast throw.
            bool isVisual = (null != evt &&
                null != evt.data) ? (bool)evt.data : true;

            m_view.refresh(isVisual);
        }

        // 登录成功
        private void _onLoginSuccess(IEvent evt)
        {
        }

        /// <summary>
        /// 登陆失败
        /// </summary>
        /// <param name="evt"></param>
        private void _onLoginFailed(IEvent evt)
        {
            // A missing code is treated as SUCCESS, which after the UI reset below reaches the
            // case that shows nothing.
            int loginRetCode = (null != evt && null != evt.data) ? (int)evt.data : (int)LoginErrorCode.SUCCESS;
            m_view.StopLoading();
            m_view.ResetUI();

            // Network errors are checked first and return early, so disconnect codes never reach
            // the switch.
            bool bIsNetworkErr = (loginRetCode == ((int)LoginErrorCode.LOGIN_NETWORK_DISCONNECT_FAILED)) || HttpClientHelper.IsNetworkDisconnected((HttpRespCode)loginRetCode);

            if (bIsNetworkErr)
            {
                NetworkErrorTipsHelper.Instance.ShowNetworkDisconnectDlg();
                return;
            }

            switch (loginRetCode)
            {
                // These codes only stop loading and re-show the button. PARSE_JSON_FAILED is what
                // LoginHttpService dispatches when a request throws.
                case (int)LoginErrorCode.SUCCESS:
                case (int)LoginErrorCode.LOGIN_TIME_OUT_ERRORCODE:
                case (int)HttpRespCode.PARSE_JSON_FAILED:
                    break;

                case (int)HttpRespCode.POST_EXCEPTION:
                case (int)HttpRespCode.CODE_CLIENT_COMMAND_RELATIVE:
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonPopView.ConnectionTimeOut"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                    break;

                // Maintenance and domain failures open dedicated views instead of a tip.
                case (int)LoginErrorCode.LOGIN_SERVER_MAINTAIN_ERRORCODE:
                    dispatcher.Dispatch(LoginEvent.CMD_SHOW_STOP_SERVICE_VIEW);
                    break;
                case (int)LoginErrorCode.LOGIN_DOMAIN_FAILED:
                    dispatcher.Dispatch(LoginDnsDomainEvent.CMD_SHOW_DISASTER_RECOVERY_VIEW);
                    break;

                default:
                    // Any other code is looked up in ErrorCodeDetail and shown as a top tip for
                    // two seconds.
                    string msg = ErrorCodeDetail.Instance.GetStringWithCode(loginRetCode);
                    TipsHelper.Instance.ShowTips(msg, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
                    break;
            }
        }

        #endregion
    }
}
