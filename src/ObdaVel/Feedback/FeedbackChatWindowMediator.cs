/*
 * Mediator for the feedback chat window. It rebuilds the message list when feedback data arrives,
 * reports the result of a send with a tip, and clears the dealt-with-feedback red point once the
 * view announces it has opened. OnRegister and OnRemove both go through updateListener with the
 * same handlers, so every listener added is later removed.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.DCenter;
using UnityEngine;
namespace ObdaVel.Feedback
{
    public class FeedbackChatWindowMediator : EventMediator
    {
        [Inject]
        public FeedbackChatWindowView m_view { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }
        public FeedbackChatWindowMediator() : base()
        {
        }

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
            dispatcher.UpdateListener(toAdd, FeedbackEvent.EVENT_SHOW_FEEDBACKDATA, ShowFeedbackData);
            dispatcher.UpdateListener(toAdd, FeedbackEvent.EVENT_SHOW_RESPONSE_SEND_FEEDBACK, ShowTheSendFeedbackResult);
            m_view.dispatcher.UpdateListener(toAdd, FeedbackChatWindowView.OPEN_FEEDBACK_WINDOW_VIEW, _OpenedWindow);
        }
        private void _OpenedWindow()
        {
            // This is the same two-step clear as in FeedbackCenterMediator: an event for lobby
            // listeners plus a direct removal in RedPointHelper.
            UserCommonMsgNotifyType eType = UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH;
            RedPointData data = new RedPointData();
            data.bShow = false;
            data.eType = (int)eType;
            dispatcher.Dispatch(LobbyEvent.CMD_UPDATE_RED_POINT, data);

            RedPointHelper.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH);
        }
        private void CloseView()
        {
            m_view.CloseFeedbackWindow();
        }

        private void ShowFeedbackData()
        {
            m_view.UpdateFeedbackDataLocal();
        }

        private void ShowTheSendFeedbackResult(IEvent evt)
        {
            // The event data must be a boxed bool; any other payload throws an invalid cast here.
            bool isSuccess = (bool)evt.data;
            // The view's send lock is released whatever the outcome, so the user can send again
            // after a failure.
            m_view.isSending = false;

            if(true == isSuccess)
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("FeedbackCenter.SendFeedbackSucceed"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
                // The view then re-requests the feedback data, and that reply rebuilds the list
                // through ShowFeedbackData.
                m_view.OnSendMessageCallBack();
                if (m_view.defaultText.activeSelf)
                {
                    m_view.defaultText.SetActive(false);
                }
                m_model.SetisInit(false);
            }
            else
            {
                // On failure only a tip is shown. The input was already cleared when the message
                // was built, so the typed text is not restored.
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("FeedbackCenter.SendFeedbackFailed"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
            }
        }
    }
}
