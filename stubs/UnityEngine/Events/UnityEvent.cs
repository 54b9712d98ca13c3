// Stand-in for UnityEngine.Events (engine not available here): UnityAction delegates and UnityEvent, whose Invoke calls its listeners in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();

        // Calls wired in the editor (persistent listeners): a public method of a target object, by name. They are
        // serialized with the object, so Instantiate points them at the copy; they run before the runtime listeners.
        // A method may take the argument set with it in the editor: an object (e.g. the button's own GameObject) or an int.
        [Serializable]
        internal class PersistentCall { public Object target; public string method; public Object objectArgument; public int intArgument; public bool hasArgument; }
        internal readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(PersistentCall call) { m_PersistentCalls.Add(call); }
        protected void InvokePersistent()
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (p.target == null) continue;
                var m = p.target.GetType().GetMethods().First(x => x.Name == p.method && x.GetParameters().Length == (p.hasArgument ? 1 : 0));
                m.Invoke(p.target, p.hasArgument ? new object[] { m.GetParameters()[0].ParameterType == typeof(int) ? (object)p.intArgument : p.objectArgument } : null);
            }
        }

        protected void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        protected void Remove(Delegate d) { int i = m_Listeners.LastIndexOf(d); if (i >= 0) m_Listeners.RemoveAt(i); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        // A copy is walked, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() { return m_Listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
