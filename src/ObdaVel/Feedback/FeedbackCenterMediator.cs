/*
 * Ties the feedback center view to the context dispatcher. OnRegister adds the listeners and
 * OnRemove removes them, both through updateListener with the same handlers. When a context event
 * asks for it, the view opens any pending feedback window. When the view reports that a window
 * opened, the dealt-with-feedback red point is hidden.
 */
using strange.extensions.mediation.impl;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.DCenter;
namespace ObdaVel.Feedback
{
    public class FeedbackCenterMediator : EventMediator
    {
        [Inject]
        public FeedbackCenterView m_view { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }

        public FeedbackCenterMediator() : base()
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
            dispatcher.UpdateListener(toAdd, FeedbackEvent.EVENT_SHOW_REDPOINTFEEDBACK, ShowRedPointFeedback);
            // CMD_OPENED_WINDOW travels on the view's own dispatcher, not the context one.
            // FeedbackCenterView fires it after every OpenFeedbackWindow call.
            m_view.dispatcher.UpdateListener(toAdd, FeedbackEvent.CMD_OPENED_WINDOW, _OpenedWindow);
        }
        private void _OpenedWindow()
        {
            // The red point is cleared in two ways: a CMD_UPDATE_RED_POINT event with bShow false
            // for lobby listeners, and a direct removal through RedPointHelper.
            UserCommonMsgNotifyType eType = UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH;
            RedPointData data = new RedPointData();
            data.bShow = false;
            data.eType = (int)eType;
            dispatcher.Dispatch(LobbyEvent.CMD_UPDATE_RED_POINT, data);

            RedPointHelper.Instance.RemoveRedPoint(UserCommonMsgNotifyType.USER_FEED_BACK_HAS_DEAL_WITH);
        }

        private void ShowRedPointFeedback()
        {
            m_view.ShowRedPointsFeedback();
        }
    }
}
