/*
 * Registers a handler on the discount HTTP service's own dispatcher and turns each reply into
 * model data and UI events. The reply arrives as an object array: the HttpResponseData first, then
 * the show flag given to RequestBankruptDiscountData. A successful body is parsed with LitJson,
 * decoded into BankrupDiscountData, stored in the injected model, then announced through the
 * cross-context dispatcher so that lobby or table views can react. Init must run before any reply
 * is handled.
 */
using System;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using LitJson;
using Gaple;

using ObdaVel.Http;
using ObdaVel.Json;
using ObdaVel.Public;
using ObdaVel.Utils;
using ObdaVel.Payment;
using ObdaVel.Lobby;
using ObdaVel.GameCfg;
using ObdaVel.Pattern;
using ObdaVel.UI.CommonPopUp;
using DG.Tweening;
using ObdaVel.Table.Rummy;

namespace ObdaVel.Main
{
    /// <summary>
    /// Listens for discount info replies. It stores the decoded offer and shows the button, plus
    /// the popup when requested, only while time remains.
    /// </summary>
    public class BankruptDiscountProxy : IBankruptDiscountProxy
    {
        [Inject]
        public IBankrupDiscountModel m_model { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        /// <summary>
        /// The cross-context dispatcher lets the lobby and table contexts receive the button events
        /// sent from here.
        /// </summary>
        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        [Inject]
        public ISceneStatus m_sceneStatus { get; set; }
        /// <summary>
        /// The handler added in _updateListener is registered under this key on the service's
        /// dispatcher.
        /// </summary>
        public enum BankruptDiscountHttpServiceEvent
        {
            EVENT_REQUEST_BANKRUPT_DISCOUNT_INFO_REP,
        }

        public void Init()
        {
            // This is the only place the handler is added. Without Init, replies are never
            // handled.
            _updateListener(true);
        }

        private void _updateListener(bool toAdd)
        {
            // The reply comes through the singleton service's dispatcher, not the injected cross
            // dispatcher.
            BankruptDiscountHttpService httpService = Singleton<BankruptDiscountHttpService>.Instance;
            httpService.dispatcher.UpdateListener(toAdd, BankruptDiscountHttpServiceEvent.EVENT_REQUEST_BANKRUPT_DISCOUNT_INFO_REP, _eventRequestBankruptDiscountInfoRespCallBack);
        }

        private void _eventRequestBankruptDiscountInfoRespCallBack(IEvent evt)
        {
            try
            {
                // If evt.data is not an object array, objs is null and the indexing throws. The
                // catch below logs it.
                object[] objs = evt.data as object[];
                HttpResponseData dataInfo = objs[0] as HttpResponseData;

                // A network failure stops here, so nothing is stored or shown.
                if (HttpTipsHelper.ChekHttpRespNetworkFailed(dataInfo))
                {
                    return;
                }

                // Any flag other than SUCCESS shows the bad-network tip instead of decoding.
                if (HttpRespCode.SUCCESS == dataInfo.flag)
                {
                    JsonData decodeData = JsonMapper.ToObject(dataInfo.responseBody);
                    BankrupDiscountData data = new BankrupDiscountData();
                    // A failed decode leaves the model unchanged and dispatches nothing.
                    bool ret = data.Decode(decodeData);
                    if (ret)
                    {
                        m_model.SetBankruptDiscountData(data);
                        // objs[1] is the show flag passed to RequestBankruptDiscountData. The
                        // popup opens only in the lobby.
                        bool bShow = (bool)objs[1];
                        int countDown = data.m_outTime;
                        // An offer with 0 or less time is stored but no button is shown.
                        if (countDown > 0)
                        {
                            // Scenes other than lobby and table get no button event.
                            if (m_sceneStatus.CurrentScene == SceneType.SCENE_LOBBY)
                            {
                                // The payload is { show, seconds left }, the same shape
                                // BankruptPopUpCommand sends through _showBankruptDiscountIcon.
                                m_crossDispatcher.Dispatch(LobbyEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { true, countDown });
                                if (bShow)
                                {
                                    m_manager.OpenView(PoolViewType.Bankrupt_Discount_View);
                                }
                            }
                            else if (m_sceneStatus.CurrentScene == SceneType.SCENE_TABLE)
                            {
                                // At the table only the button is shown. The show flag is ignored
                                // there.
                                m_crossDispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_BANKRUPT_DISCOUNT_BTN, new object[] { true, countDown });
                            }
                        }
                        
                    }
                }
                else
                {
                    TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.BadNet"), CommonTips.TipsType.TopTips,
                    CommonTips.AppearType.FadeOutAndIn, 2f);
                }
            }
            catch (Exception e)
            {
                // Every exception, including a bad cast of objs[1], is logged and swallowed.
                TFDebugLog.Exception(e);
            }
        }
    }
}
