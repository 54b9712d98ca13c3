/*
 * Connects CDKeyView to CDKeyService. The verification click shows loading and sends the key. The
 * service's reply comes back on the service's own dispatcher, and this mediator then hides
 * loading, decodes the reply, stores it in the model, and either plays the reward animation or
 * shows the server's error. Listeners are added in OnRegister and removed in OnRemove, because the
 * service singleton outlives the view, and a removed panel must not keep handling its replies. The
 * fans button opens the fans page and only logs the error if that fails.
 */
using System.Collections.Generic;
using DG;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Main;

namespace ObdaVel.Lobby
{
    public class CDKeyMediator : EventMediator
    {
        /// <summary>
        /// CDKeyService dispatches its replies under this key, so both classes depend on this enum.
        /// </summary>
        public enum CDKeyServiceEvent
        {
            EVENT_RETURN_CDKEY_VERIFICATION_SERVICE,
        }

        public CDKeyMediator()
        {
        }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public ICDKeyModel m_cdk_model { get; set; }

        [Inject]
        public CDKeyView m_view { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            _UpdateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            _UpdateListener(false);
        }

        private void _UpdateListener(bool toAdd)
        {
            CDKeyService cService = Pattern.Singleton<CDKeyService>.Instance;
            // The service reply comes through the singleton's dispatcher, while the two click
            // events below come through the mediator's context dispatcher.
            cService.dispatcher.UpdateListener(toAdd, CDKeyServiceEvent.EVENT_RETURN_CDKEY_VERIFICATION_SERVICE, _OnCompleteRequestCDKeyVerification);

            dispatcher.UpdateListener(toAdd, CDKeyEvent.EVENT_CLICK_FANS_BTN, _OnClickFansBtn);
            dispatcher.UpdateListener(toAdd, CDKeyEvent.EVENT_CLICK_VERIFICATION_BTN, _OnClickVerificationBtn);
        }


        private void _OnCompleteRequestCDKeyVerification(IEvent evt)
        {
            // Loading is hidden before any check, so every outcome clears it.
            m_view.HideDataLoading();

            Http.HttpResponseData data = evt.data as Http.HttpResponseData;
            if (Utils.HttpTipsHelper.ChekHttpRespNetworkFailed(data))
            {
                return;
            }
            if (data == null)
            {
                Gaple.TFDebugLog.Error("response is null");
                return;
            }
            if (data.flag == Http.HttpRespCode.SUCCESS)
            {
                CDKeyData cdkData = new CDKeyData();
                bool success = cdkData.Decode(data.responseBody);
                if (success)
                {
                    // The data is stored even when it carries an error message, so the model
                    // reflects the last reply.
                    m_cdk_model.SetCDKeyData(cdkData);     
                    // CDKeyData.Decode reads a missing errorMsg as empty, so empty means success.
                    // For example, a reply with errorMsg "" and two goods produces two RewardInfo
                    // entries.
                    if (cdkData.m_cErrorMsg == string.Empty)
                    {
                        List<RewardInfo> rewards = new List<RewardInfo>();
                        for (int i = 0; i < cdkData.m_goods.Count; i++)
                        {
                            RewardInfo tmp = new RewardInfo();
                            tmp.m_type = cdkData.m_goods[i].type;
                            tmp.rewardNum = cdkData.m_goods[i].GetNum();
                            tmp.url = cdkData.m_goods[i].url;
                            rewards.Add(tmp);
                        }
                        // A successful reply with no goods shows nothing at all.
                        if (rewards.Count > 0)
                        {
                            RewardHelper.Instance.ShowRewardAnimation(rewards);
                        }                      
                    }
                    else
                    {
                        TipsHelper.Instance.ShowTips(cdkData.m_cErrorMsg, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
                    }
                }
            }
            else
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
        }

        private void _OnClickFansBtn(IEvent evt)
        {
            try
            {
                ActivityHelper.ShowFansPage();
            }
            catch (System.Exception e)
            {
                Gaple.TFDebugLog.Error("open FansPage failed");
                Gaple.TFDebugLog.Exception(e);
            }
        }

        private void _OnClickVerificationBtn(IEvent evt)
        {
            if (evt != null)
            {
                // Loading is shown before the request. If the service drops the call because
                // another request is still in flight, the earlier reply is what hides it.
                m_view.ShowDataLoading();

                // If the data is not a string, content becomes null and is still passed to the
                // service.
                string content = evt.data as string;
                Pattern.Singleton<CDKeyService>.Instance.RequestCDKeyVerification(content);
            }
        }
    }
}
