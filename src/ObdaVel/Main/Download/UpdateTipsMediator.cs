/*
 * Connects UpdateTipsView to the local dispatcher: OnRegister adds the listeners and OnRemove
 * removes the same callbacks. Showing the tips checks the network type and passes the result to
 * the view's refreshView, and hiding them unloads the view.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace ObdaVel.Main.Download
{
    public class UpdateTipsMediator : EventMediator
    {
		[Inject]
		public UpdateTipsView view { get; set; }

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
            dispatcher.UpdateListener(toAdd, DownloadEvent.CMD_SHOW_UPDATETIPSVIEW, this.onShowUpdateTipsCallBack);
            dispatcher.UpdateListener(toAdd, DownloadEvent.EVENT_HIDE_UPDATETIPSVIEW, this.onHideUpdateTipsCallBack);
            dispatcher.UpdateListener(toAdd, DownloadEvent.CMD_SET_DOWNLOADVIEW_CANCEL_STATE, this.onSetCancelStateCallBack);
        }

        /// <summary>
        /// state is true only on a local-area connection. Mobile data, no network or any other
        /// value give false, which makes the view warn about data usage on the login scene.
        /// </summary>
        public void onShowUpdateTipsCallBack()
        {
            bool state = true;

            Debug.Log("update tips ====");

            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    state = true;
                    break;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    state = false;
                    break;
                case NetworkReachability.NotReachable:
                    state = false;
                    break;
                default:
                    state = false;
                    break;
            }

            view.refreshView(state);
        }

        private void onHideUpdateTipsCallBack()
        {
            view.unLoadView();
        }

        public void onSetCancelStateCallBack(IEvent evt)
        {
            // The event payload must be a bool, or the cast throws.
            bool state = (bool)evt.data;
            view.onCancelStateCallBack(state);
        }
    }
}
