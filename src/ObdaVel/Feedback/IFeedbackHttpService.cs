using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Feedback
{
    /// <summary>
    /// Sends and queries feedback (implemented by FeedbackHttpService).
    /// </summary>
    public interface IFeedbackHttpService
    {
        IEventDispatcher dispatcher { get; set; }
        void QueryFeedbackData(bool isQueryFeedbackData = false);
        void SendFeedbackData(FeedbackCenterData content, bool isSendFeedbackData = false);
    }
}
