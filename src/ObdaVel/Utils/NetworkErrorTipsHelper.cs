/*
 * Shows at most one connection-timeout popup at a time, with its text looked up through Language.
 * SetContext has to be called first; until then ShowNetworkDisconnectDlg returns without doing
 * anything. The _isPopDlgShown flag is set before the popup opens and cleared only by the popup's
 * destroyed callback, so further calls are ignored while one is on screen.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


using ObdaVel.Network;
using ObdaVel.UI.CommonPopUp;

namespace ObdaVel.Utils
{
    public class NetworkErrorTipsHelper
    {


        public NetworkErrorTipsHelper() { }
        static readonly NetworkErrorTipsHelper _instance = new NetworkErrorTipsHelper();
        public static NetworkErrorTipsHelper Instance
        {
            get { return _instance; }
        }

        private strange.extensions.context.api.IContext m_context;
        private IEventDispatcher dispatcher;
        bool _isPopDlgShown = false;

        public void SetContext(IContext context, IEventDispatcher disp)
        {
            m_context = context;
            dispatcher = disp;
        }

        private void _resetPopDlgViewState()
        {
            _isPopDlgShown = false;
        }

        public void ShowNetworkDisconnectDlg()
        {
            if (m_context == null || dispatcher == null)
            {
                return;
            }
            if (_isPopDlgShown)
            {
                return;
            }
            _isPopDlgShown = true;

            var popParam = new PopParam();
            // A missing key makes this an empty string instead of failing.
            popParam.content = global::Language.Instance.getStringWithKey("CommonPopView.ConnectionTimeOut");
            popParam.MiddleBtnText = global::Language.Instance.getStringWithKey("CommonPopView.ButtonToConfirm");
            CommonPopView commonPopView = CommonPopHelper.Instance.ShowCommonPopUp(popParam);
            commonPopView.SetDestroyedCallback(_resetPopDlgViewState);
        }
    }
}
