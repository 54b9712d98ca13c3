/*
 * Shows the disaster-recovery pop-up when CMD_SHOW_DISASTER_RECOVERY_VIEW fires. It uses the text,
 * button code and url that LoginDnsDoaminService stored in the shared model. The pop-up has one
 * middle button and a close handler, and Escape cannot dismiss it. The middle button acts on
 * BtnCode by opening the store, the fan page, a url, or nothing. Both handlers then unload the
 * pop-up and dispatch EVENT_SET_LOGIN_BTN_VISIBLE with true.
 */
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using ObdaVel.Lobby;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.UI;
using ObdaVel.UI.CommonPopUp;
using UnityEngine;

namespace ObdaVel.Login
{
    public class ShowDistaterRecoveryViewCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }
        /// <summary>
        /// 灾备二次登录需要的数据
        /// </summary>
        [Inject]
        public ILoginDiasterRecoveryModel diasterRecoveryModel { get; set; }

        [Inject]
        public IDialogPoolManager dialogPoolManager { get; set; }

        public override void Execute()
        {
            _showDistaterRecoveryView();
        }

        private void _showDistaterRecoveryView()
        {
            string strContent = diasterRecoveryModel.TipsMessage;
            string strBtnText = diasterRecoveryModel.BtnText;
            // The message and the button text fall back together. If either one is empty, both are
            // replaced with localized defaults, so a reply that has tips but no button text still
            // shows the default message.
            if (string.IsNullOrEmpty(strContent) || string.IsNullOrEmpty(strBtnText))
            {
                strContent = Language.Instance.getStringWithKey("CommonPopView.LoginDominFailed");
                strBtnText = Language.Instance.getStringWithKey("CommonPopView.Confirm");
            }

            PopParam temp = new PopParam();
            temp.content = strContent;
            temp.MiddleBtnText = strBtnText;
            temp.MiddleDelegate = onClickLeftCallBack;
            temp.CloseDelegate = onClickClose;
            temp.bEnableCloseUseEscape = false;
            CommonPopHelper.Instance.ShowCommonPopUp(temp);
        }

        /// <summary>
        /// This runs at click time, after Execute has returned, and reads the model as it is at
        /// that moment. A BtnCode that matches no LoginDiasterRecoveryBtnType case does nothing,
        /// the same as OnlyClose.
        /// </summary>
        private void onClickLeftCallBack(GameObject sender)
        {
            try
            {
                switch (diasterRecoveryModel.BtnCode)
                {
                    case (int)LoginDiasterRecoveryBtnType.GotoGoogle:
                        int ret = GooglePlayHelper.GoToAppStoreMainPage();
                        // A return of -1 from the store helper is handled as failure. In that case
                        // the model's url is opened instead, if one is set.
                        if (ret == -1)
                        {
                            if (!string.IsNullOrEmpty(diasterRecoveryModel.BtnUrl))
                            {
                                Application.OpenURL(diasterRecoveryModel.BtnUrl);
                            }
                        }
                        break;
                    case (int)LoginDiasterRecoveryBtnType.GotoFans:
                        // For the fan page, a non-empty url from the model replaces the configured
                        // m_fansUrl.
                        string strUrl = Singleton<MainConfig>.Instance.m_fansUrl;
                        if (!string.IsNullOrEmpty(diasterRecoveryModel.BtnUrl))
                        {
                            strUrl = diasterRecoveryModel.BtnUrl;
                        }
                        Application.OpenURL(strUrl);
                        break;
                    case (int)LoginDiasterRecoveryBtnType.OpenUrl:
                        if (!string.IsNullOrEmpty(diasterRecoveryModel.BtnUrl))
                        {
                            Application.OpenURL(diasterRecoveryModel.BtnUrl);
                        }
                        break;
                    case (int)LoginDiasterRecoveryBtnType.OnlyClose:
                        //只关闭，不做什么操作
                        break;
                    default:
                        break;
                }

                // The pop-up root is taken as the clicked button's grandparent, so this relies on
                // the button sitting exactly two levels below the pop-up root in the prefab.
                GameObject rootObject = sender.transform.parent.parent.gameObject;
                LoadResourcePrefabHelper.Instance().UnLoadPrfab(rootObject);
                // If anything above throws, the catch logs it. In that case the pop-up is not
                // unloaded and the login button is not made visible.
                dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, true);
            }
            catch (System.Exception ex)
            {
                Gaple.TFDebugLog.Exception(ex);
            }
        }

        /// <summary>
        /// Closing unloads the pop-up and shows the login button without acting on BtnCode.
        /// </summary>
        private void onClickClose(GameObject sender)
        {
            GameObject rootObject = sender.transform.parent.parent.gameObject;
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(rootObject);
            dispatcher.Dispatch(LoginEvent.EVENT_SET_LOGIN_BTN_VISIBLE, true);
        }
    }
}
