// Stand-in for StrangeIoC (not available here): the event dispatcher and its event object.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class TmEvent : IEvent
    {
        public TmEvent(object type, object target, object data) { this.type = type; this.target = target; this.data = data; }
        public object type { get; private set; }
        public object target { get; private set; }
        public object data { get; private set; }
    }

    /// <summary>
    /// Calls the listeners of an event key with the event (EventCallback) or nothing (EmptyCallback).
    /// A context's dispatcher first runs the commands bound to the key, and passes keys bound in the
    /// cross-context bridge on to the cross-context dispatcher; that one reaches every context's
    /// dispatcher (commands and listeners) but the sender.
    /// </summary>
    public class EventDispatcher : IEventDispatcher
    {
        readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();
        internal Action<IEvent> trigger;                 // a context dispatcher: its command binder
        internal strange.extensions.context.impl.CrossContextBridge bridge; // a context dispatcher: the shared bridge
        internal List<EventDispatcher> contexts;         // the cross-context dispatcher: the contexts' dispatchers

        public void AddListener(object evt, EventCallback callback) { Add(evt, callback); }
        public void AddListener(object evt, EmptyCallback callback) { Add(evt, callback); }
        public void RemoveListener(object evt, EventCallback callback) { Remove(evt, callback); }
        public void RemoveListener(object evt, EmptyCallback callback) { Remove(evt, callback); }
        public void UpdateListener(bool toAdd, object evt, EventCallback callback) { if (toAdd) Add(evt, callback); else Remove(evt, callback); }
        public void UpdateListener(bool toAdd, object evt, EmptyCallback callback) { if (toAdd) Add(evt, callback); else Remove(evt, callback); }

        void Add(object evt, Delegate cb)
        {
            List<Delegate> l;
            if (!listeners.TryGetValue(evt, out l)) listeners[evt] = l = new List<Delegate>();
            if (!l.Contains(cb)) l.Add(cb);
        }

        void Remove(object evt, Delegate cb)
        {
            List<Delegate> l;
            if (listeners.TryGetValue(evt, out l)) l.Remove(cb);
        }

        public void Dispatch(object eventType) { Dispatch(eventType, null); }

        public void Dispatch(object eventType, object data)
        {
            var evt = new TmEvent(eventType, this, data);
            if (contexts != null) { Relay(evt, null); return; }
            Deliver(evt);
            if (bridge != null && bridge.Has(eventType)) bridge.crossDispatcher.Relay(evt, this);
        }

        internal void Relay(IEvent evt, EventDispatcher sender)
        {
            foreach (var d in contexts.ToArray()) if (d != sender) d.Deliver(evt);
            Deliver(evt);
        }

        internal void Deliver(IEvent evt)
        {
            if (trigger != null) trigger(evt);
            List<Delegate> l;
            if (!listeners.TryGetValue(evt.type, out l) || l.Count == 0) return;
            foreach (var cb in l.ToArray())
            {
                if (!l.Contains(cb)) continue;  // removed by an earlier listener of this dispatch
                var ec = cb as EventCallback;
                if (ec != null) ec(evt); else ((EmptyCallback)cb)();
            }
        }
    }
}
