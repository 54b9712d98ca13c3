/*
 * Starts the Login async bundle load once NATIVE_RES_CHECK_COMPLETE arrives. The load begins only
 * if the model reports that the native check succeeded and the hot-update bundles have finished
 * loading.
 */
using UnityEngine;
using strange.extensions.mediation.impl;


namespace ObdaVel.Main
{
    public class BundlesLoadConfigMediator : EventMediator
    {
        [Inject]
        public BundlesLoadConfigView blcView { get; set; }
        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            updateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            updateListener(false);
        }

        private void updateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, MainEvent.NATIVE_RES_CHECK_COMPLETE, onNativeCheckCompleteCallBack);
        }

        /// <summary>
        /// If either model flag is still false when the event fires, this handler does nothing and
        /// does not retry.
        /// </summary>
        private void onNativeCheckCompleteCallBack()
        {
            if (mainModel.bNativeResCheckSuc && mainModel.completeLoadBundleHotUpdate && blcView != null)
            {
                blcView.LoadBundleAsyncInLogin();
            }
        }
    }
}
