/*
 * Shows a login-blocked pop-up when CMD_SHOW_STOP_SERVICE_VIEW fires. The pop-up's form depends on
 * the shared login model's ForbiddenCode, and its text is ForbiddenLoginMessage. Server
 * maintenance offers only a confirm button, a failed Facebook login offers a visitor login, and a
 * failed visitor login offers a Facebook login. Each handler removes the pop-up's view from the
 * context and unloads its prefab. It then shows the login button after confirm or close, or hides
 * it when it dispatches a login retry.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.UI.CommonPopUp;
using ObdaVel.Public;
using ObdaVel.HttpService;

namespace ObdaVel.Login
{
    public class ShowStopServiceCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject]
        public ILoginModel _loginModel { get; set; }

        public override void Execute()
        {
            // For any other ForbiddenCode no pop-up appears and the login button's visibility is
            // not changed.
            switch (_loginModel.ForbiddenCode)
            {
                case LoginForbiddenCode.ServerMaintain:
                    _showServerMaintainView();
                    break;
                case LoginForbiddenCode.FbFailedNeedTryVisitor:
                    _showFbLoginFailedView();
                    break;
                case LoginForbiddenCode.VisitorFailedNeedTryFb:
                    _showVisitorFailedView();
                    break;
                default:
                    break;
            }
        }

        private void _showServerMaintainView()
        {
            PopParam temp = new PopParam();
            temp.content = _loginModel.ForbiddenLoginMessage;
            temp.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.Confirm");
            // The button and the close control both confirm, so the maintenance pop-up can only be
            // acknowledged.
            temp.MiddleDelegate = onClickConfirm;
            temp.CloseDelegate = onClickConfirm;
            temp.bEnableCloseUseEscape = false;
            CommonPopHelper.Instance.ShowCommonPopUp(temp);
        }

        private void _showVisitorFailedView()
        {
            PopParam temp = new PopParam();
            temp.content = _loginModel.ForbiddenLoginMessage;
            temp.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.Facebook");
            // When a visitor login failed, the offered button retries with a Facebook login.
            // Closing the pop-up behaves like confirm.
            temp.MiddleDelegate = onClickFbLogin;
            temp.CloseDelegate = onClickConfirm;
            temp.bEnableCloseUseEscape = false;
            CommonPopHelper.Instance.ShowCommonPopUp(temp);
        }

        private void _showFbLoginFailedView()
        {
            PopParam temp = new PopParam();
            temp.content = _loginModel.ForbiddenLoginMessage;
            temp.MiddleBtnText = Language.Instance.getStringWithKey("CommonPopView.Visitor");
            // When a Facebook login failed, the offered button retries as a visitor. Closing the
            // pop-up behaves like confirm.
            temp.MiddleDelegate = onClickVisitorLogin;
            temp.CloseDelegate = onClickConfirm;
            temp.bEnableCloseUseEscape = false;
            CommonPopHelper.Instance.ShowCommonPopUp(temp);
        }

        /// <summary>
        /// The pop-up root is the clicked control's grandparent. RemoveView detaches its
        /// CommonPopView from the context before the prefab is unloaded.
        /// </summary>
        private void onClickConfirm(GameObject sender)
        {
            GameObject rootObject = sender.transform.parent.parent.gameObject;
            m_context.RemoveView(rootObject.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(rootObject);
            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, true);
        }

        /// <summary>
        /// The pop-up is gone before the retry login is dispatched. The login button is hidden
        /// during that login, and EVENT_REALTIME_LOST_SERVICE is dispatched with 2 afterwards.
        /// </summary>
        private void onClickVisitorLogin(GameObject sender)
        {
            GameObject rootObject = sender.transform.parent.parent.gameObject;
            m_context.RemoveView(rootObject.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(rootObject);
            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, false);
            dispatcher.Dispatch(GameCMD.CMD_USER_LOGIN, UserAccountType.USER_TYPE_VISITOR);
            dispatcher.Dispatch(DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, 2);
        }

        /// <summary>
        /// This is the same sequence as onClickVisitorLogin, but the retry uses the Facebook
        /// account type.
        /// </summary>
        private void onClickFbLogin(GameObject sender)
        {
            GameObject rootObject = sender.transform.parent.parent.gameObject;
            m_context.RemoveView(rootObject.GetComponent<CommonPopView>());
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(rootObject);
            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, false);
            dispatcher.Dispatch(GameCMD.CMD_USER_LOGIN, UserAccountType.USER_TYPE_FACEBOOK);
            dispatcher.Dispatch(DataHttpEvent.EVENT_REALTIME_LOST_SERVICE, 2);
        }
    }
}
