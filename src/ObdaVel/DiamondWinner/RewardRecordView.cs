/*
 * Panel that lists exchange reward records. On Start it enters, shows a loading indicator and asks
 * the DiamondWinner HTTP service for the records. The mediator later hides the loader and passes
 * the model's records to Refresh. Refresh stores the list, shows or hides the empty-state message
 * and asks the scroll rect to rebuild its rows. ClosePanel unloads the panel's own game object.
 */
using DG.Tweening;
using Gaple;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;
using System.Collections.Generic;
using ObdaVel.DiamondWinner;
using ObdaVel.Lobby;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.DiamondWinner
{
    public class RewardRecordView : ObdavelEventView
    {
        private List<DianmondWinnerExchangeRewardRecordData> _data;

        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        public GameObject goItem;
        public GameObject goContent;
        public Text textNoRecord;
        public GameObject goNoRecord;
        public ListScrollRect scrollRect;
        private List<GameObject> arrObj = new List<GameObject>();

        protected override void Start()
        {
            base.Start();
            OnEnter();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            this.ShowDataLoading(null, false);
            Pattern.Singleton<DiamondWinnerHttpService>.Instance.RequestExchangeRewardRecord();
        }

        /// <summary>
        /// A null list is ignored, so the previous data and empty-state stay as they were. An empty
        /// list shows the no-record message. The list reference is stored as given, so later
        /// changes to the model's list are seen on the next content rebuild.
        /// </summary>
        public void Refresh(List<DianmondWinnerExchangeRewardRecordData> data)
        {
            if (null == data) { return; }
            this._data = data;
            this._showNoRecord(data.Count == 0);

            // The scroll rect is optional; without it, only the empty-state message is updated.
            if(null != this.scrollRect)
            {
                this.scrollRect.RefreshContent();
            }
        }
        /// <summary>
        /// Logs and returns if either no-record object is unassigned. The localized text is only
        /// written when the message is being shown.
        /// </summary>
        private void _showNoRecord(bool bShow)
        {
            if (null == goNoRecord || null == textNoRecord) { TFDebugLog.Error("RewardRecordView:_showNoRecord,goNoRecord || textNoRecord is null!"); return; }
            goNoRecord.SetActive(bShow);
            if(bShow)
            {
                textNoRecord.text = Language.Instance.getStringWithKey("DiamondWinner.NoRewardRecord");
            }
        }

        public void ClosePanel(GameObject go)
        {
            LoadResourcePrefabHelper.Instance().UnLoadPrfab(this.gameObject);
        }
    }
}
