// Stand-in for StrangeIoC (not available here): dispatcher and event interfaces, listener delegates.
namespace strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
    public delegate void EmptyCallback();

    /// <summary>What listeners and commands receive: the event key, the dispatcher it was sent on, the payload.</summary>
    public interface IEvent
    {
        object type { get; }
        object target { get; }
        object data { get; }
    }

    public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher
    {
        void AddListener(object evt, EventCallback callback);
        void AddListener(object evt, EmptyCallback callback);
        void RemoveListener(object evt, EventCallback callback);
        void RemoveListener(object evt, EmptyCallback callback);
        void UpdateListener(bool toAdd, object evt, EventCallback callback);
        void UpdateListener(bool toAdd, object evt, EmptyCallback callback);
    }
}
