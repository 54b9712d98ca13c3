/*
 * Handles the result of the guidance reward request. Init subscribes to the
 * RummyGuidanceHttpService singleton's dispatcher. A network failure, a non-success flag or a body
 * that parses to 0 sends the player back to the lobby with a bad-network tip. Otherwise
 * EVENT_FINISH_GET_AWARD goes out on the cross-context dispatcher. Both outcomes of a successful
 * response clear HasRummyGuidance on the main environment model.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

using Gaple;


using ObdaVel.UI;
using ObdaVel.Main;
using ObdaVel.Http;
using ObdaVel.Network;
using ObdaVel.Utils;
using ObdaVel.Public;
using ObdaVel.OnlineState;
using ObdaVel.Pattern;

using ObdaVel.Personal;


using ObdaVel.Lobby;
using ObdaVel.Table;

namespace ObdaVel.RummyGuidance
{
    public class RummyGuidanceMsgProxy : IRummyGuidanceMsgProxy
    {

        public enum RummyGuidanceHttpServiceEvent
        {
            EVENT_AWARD_AFTER_RUMMY_GUIDANCE
        }
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public IMainEnviromentModel mainModel { get; set; }

        [Inject]
        public ISceneStatus _sceneStatus { get; set; }

        public void Init()
        {
            _updateListener(true);
        }

        /// <summary>
        /// toAdd selects whether UpdateListener adds or removes the same callback; within this
        /// class only Init calls it, with true.
        /// </summary>
        private void _updateListener(bool toAdd)
        {
            //模拟教程结束奖励
            RummyGuidanceHttpService httpService = Singleton<RummyGuidanceHttpService>.Instance;
            httpService.dispatcher.UpdateListener(toAdd, RummyGuidanceHttpServiceEvent.EVENT_AWARD_AFTER_RUMMY_GUIDANCE, _eventRequestAwardAfterRummyGuidanceRespCallBack);
        }

        private void _eventRequestAwardAfterRummyGuidanceRespCallBack(IEvent evt)
        {
            try
            {
                HttpResponseData responseData = evt.data as HttpResponseData;
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(responseData))
                {
                    _enterRummyGuidanceFailed();
                    return;
                }
                if (responseData.flag == HttpRespCode.SUCCESS)
                {
                    int getSucceed = 1;
                    // TryParse overwrites the initial 1 with 0 when the body isn't an integer, so
                    // an empty or non-numeric body takes the failure branch just like an explicit
                    // 0. For example, a body of "1" or "2" counts as success.
                    int.TryParse(responseData.responseBody, out getSucceed);
                    if (getSucceed == 0)
                    {
                        mainModel.HasRummyGuidance = false;
                        _enterRummyGuidanceFailed();

                    }
                    else
                    {
                        // RummyGuidanceStartCommand waits for this event before loading the
                        // guidance panel.
                        m_crossDispatcher.Dispatch(RummyGuidanceEvent.EVENT_FINISH_GET_AWARD);
                        mainModel.HasRummyGuidance = false;
                    }

                }
                else
                {
                    _enterRummyGuidanceFailed();

                }
            }
            catch (System.Exception ex)
            {
                // Exceptions inside the callback are only logged; _enterRummyGuidanceFailed does
                // not run for them.
                TFDebugLog.Exception(ex);
            }
        }

        /// <summary>
        /// Hides the loading overlay, switches from the guidance scene to the lobby and shows the
        /// localized CommonTips.BadNet tip for 2 seconds.
        /// </summary>
        private void _enterRummyGuidanceFailed()
        {
            LoadingHelper.Instance.HideLoading(true);
            LobbyControlHelper.RummyGuidanceSceneGotoLobbyScene(dispatcher, _sceneStatus);
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2f);
        }
    }
}
