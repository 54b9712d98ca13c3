/*
 * Relays dispatcher events to the injected DownloadView. Each event registered in updateListener
 * is forwarded to a matching view method. Listeners are attached in OnRegister and detached in
 * OnRemove. The hide event also cancels the view and unloads its prefab, and the cancel-state
 * event passes its boolean payload to the view.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main.Download
{
	public class DownloadMediator : EventMediator
	{
		public DownloadMediator ()
		{
		}
		[Inject]
		public DownloadView view {get;set;} = null;
		public override void OnRegister()
		{
			base.OnRegister();
			this.updateListener(true);
		}

		public override void OnRemove ()
		{
			base.OnRemove();
			this.updateListener(false);
		}

		/// <summary>
		/// Adds or removes all seven listeners using the same flag, so OnRemove detaches exactly
		/// the set that OnRegister attached.
		/// </summary>
		private void updateListener(bool toAdd)
		{
			this.dispatcher.UpdateListener(toAdd, DownloadEvent.EVENT_MOVENXT_DOWNLOAD, this.onMoveNextCallBack);
			this.dispatcher.UpdateListener(toAdd, DownloadEvent.EVENT_DOWNLOAD_FINISH, this.onDownloadFinishCallBack);
			this.dispatcher.UpdateListener (toAdd, DownloadEvent.EVENT_HIDE_DOWNLOADVIEW, this.hideCallBack);
			this.dispatcher.UpdateListener (toAdd, DownloadEvent.CMD_UNZIP_RESOURCE, this.onUnZipResourceCallBack);
			this.dispatcher.UpdateListener (toAdd, DownloadEvent.CMD_SET_DOWNLOADVIEW_CANCEL_STATE, this.onSetCancelStateCallBack);
			this.dispatcher.UpdateListener (toAdd, DownloadEvent.EVENT_CONTINUTE_DOWNLOAD, this.onContinuteDownload);
			this.dispatcher.UpdateListener (toAdd, DownloadEvent.EVENT_RETRY,this.onRetry);
		}



		/// <summary>
		/// Runs only while the view still has a gameObject: it calls OnCancelInvoke first, then
		/// unloads the prefab through LoadResourcePrefabHelper.
		/// </summary>
		public void hideCallBack(IEvent _comeEvt)
		{
			if(this.view.gameObject != null)
			{
				this.view.OnCancelInvoke();
				LoadResourcePrefabHelper.Instance().UnLoadPrfab(view.gameObject);
			}
		}

		public void onMoveNextCallBack()
		{
			this.view.onMoveNextDownloadCallBack();
		}

		public void onDownloadFinishCallBack()
		{
			this.view.onDownloadFinishCallBack();
		}

		public void onUnZipResourceCallBack(IEvent evt)
		{
			this.view.unZipResourceCallBack();
		}

		public void onSetCancelStateCallBack(IEvent evt)
		{
			// The event data must be a boxed bool; any other payload makes this cast throw.
			bool state = (bool)evt.data;
			this.view.SetCancelState(state);
		}
		//继续下载
		public void onContinuteDownload(IEvent evt)
		{
			this.view.onContinuteDownloadCallBack();
		}
		//重试
		public void onRetry()
		{
			this.view.onRetryCallBack();
		}

	}
}
