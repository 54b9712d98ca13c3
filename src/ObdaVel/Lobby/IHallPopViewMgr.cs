using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Lobby
{
    /// <summary>
    /// Queues the lobby pop-ups (implemented by HallPopViewMgr).
    /// </summary>
    public interface IHallPopViewMgr
    {
        void init(IEventDispatcher disp);
        void clear();
    }
}
