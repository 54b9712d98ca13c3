/*
 * Connects the reward record view to the data it shows. While registered, it listens on the
 * DiamondWinner HTTP service's dispatcher for the exchange-record response, which hides the view's
 * loading indicator. It also listens on its own dispatcher for the refresh event, which passes
 * every record in the injected model to the view. OnRegister adds both listeners and OnRemove
 * removes them, both through the same helper.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using ObdaVel.DiamondWinner;
using ObdaVel.Main;
using UnityEngine;

namespace ObdaVel.DiamondWinner
{
    public class RewardRecordMeditor : EventMediator
    {
        [Inject]
        public RewardRecordView m_view { get; set; }

        [Inject]
        public IDianmondWinnerExchangeRewardRecordModel m_rewardRecordModel { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            this._UpdateListener(true);
        }
        public override void OnRemove()
        {
            base.OnRemove();
            this._UpdateListener(false);
        }

        /// <summary>
        /// One helper handles both adding and removing, so the same two event/handler pairs are
        /// always added and removed together. The service is a shared singleton, so leaving its
        /// listener attached would keep calling into a removed mediator.
        /// </summary>
        private void _UpdateListener(bool toAdd)
        {
            Pattern.Singleton<DiamondWinnerHttpService>.Instance.dispatcher.UpdateListener(toAdd, DiamondWinnerNetMsgProxy.DiamondWinnerServiceEvent.EVENT_RETURN_EXCHANGE_REWARD_RECORD_DATA_SERVICE, OnRewardRecordResp);
            this.dispatcher.UpdateListener(toAdd, DiamondWinnerEvent.EVENT_REFRESH_REWARD_RECORD_VIEW, _OnRefreshRewardRecordView);
        }
        
        /// <summary>
        /// This only hides the loader. The list itself is filled later, when the refresh event
        /// arrives and the model's records are pushed to the view.
        /// </summary>
        private void OnRewardRecordResp(IEvent evt)
        {
            m_view.HideDataLoading();
        }

        private void _OnRefreshRewardRecordView(IEvent evt)
        {
            m_view.Refresh(m_rewardRecordModel.GetAllRewardRecord());
        }
    }
}
