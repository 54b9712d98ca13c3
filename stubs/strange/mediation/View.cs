// Stand-in for StrangeIoC (not available here): views, mediators and the mediation binder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;

namespace strange.extensions.mediation.impl
{
    /// <summary>
    /// Registers with the context of the nearest ContextView at or above it (Awake, or Start when
    /// that context did not exist yet; in Start the first context when there is none), which
    /// injects it and adds its mediators; on OnDestroy the mediators are removed.
    /// </summary>
    public class View : MonoBehaviour, IView
    {
        public bool registeredWithContext { get; set; }

        protected virtual void Awake() { if (!registeredWithContext) Register(false); }
        protected virtual void Start() { if (!registeredWithContext) Register(true); }

        protected virtual void OnDestroy()
        {
            if (registeredWithContext) MediationBinder.Unmap(this);
        }

        void Register(bool finalTry)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var cv = t.gameObject.GetComponents<ContextView>().FirstOrDefault();
                if (cv != null && cv.context != null) { cv.context.AddView(this); return; }
            }
            if (finalTry && Context.firstContext != null) Context.firstContext.AddView(this);
        }
    }

    /// <summary>A view with its own dispatcher (a new EventDispatcher injected at registration) that its mediator listens to.</summary>
    public class EventView : View
    {
        [Inject]
        public IEventDispatcher dispatcher { get; set; }
    }

    public class Mediator : MonoBehaviour
    {
        /// <summary>Called once the mediator is injected, its view included.</summary>
        public virtual void OnRegister() { }
        /// <summary>Called when its view is removed from the context or destroyed.</summary>
        public virtual void OnRemove() { }
    }

    public class EventMediator : Mediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
    }

    public class MediationBinding : IMediationBinding
    {
        internal readonly List<Type> mediators = new List<Type>();
        public IMediationBinding To<T>() { mediators.Add(typeof(T)); return this; }
    }

    /// <summary>
    /// A view belongs to one context at a time: registering it with another context first removes
    /// the mediators it got from the previous one.
    /// </summary>
    public class MediationBinder : IMediationBinder
    {
        readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
        readonly InjectionBinder injectionBinder;
        static readonly Dictionary<MonoBehaviour, KeyValuePair<MediationBinder, List<Mediator>>> registered = new Dictionary<MonoBehaviour, KeyValuePair<MediationBinder, List<Mediator>>>();

        public MediationBinder(InjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

        public IMediationBinding Bind<T>()
        {
            var b = new MediationBinding();
            bindings[typeof(T)] = b;
            return b;
        }

        /// <summary>Injects the view, then adds, injects (the view as its own type) and registers each bound mediator.</summary>
        internal void Map(MonoBehaviour view)
        {
            KeyValuePair<MediationBinder, List<Mediator>> r;
            if (registered.TryGetValue(view, out r))
            {
                if (r.Key == this) return;
                Unmap(view);
            }
            var list = new List<Mediator>();
            registered[view] = new KeyValuePair<MediationBinder, List<Mediator>>(this, list);
            var iv = view as IView;
            if (iv != null) iv.registeredWithContext = true;
            // The views under it that have not registered yet (their Start may come later) register with it now, deepest first.
            foreach (var child in view.GetComponentsInChildren<View>(true).Reverse())
                if (child != view && !child.registeredWithContext) Map(child);
            injectionBinder.Inject(view, null);
            MediationBinding b;
            if (!bindings.TryGetValue(view.GetType(), out b)) return;
            var extras = new Dictionary<Type, object> { { view.GetType(), view } };
            foreach (var t in b.mediators)
            {
                var m = (Mediator)view.gameObject.AddComponent(t);
                injectionBinder.Inject(m, extras);
                list.Add(m);
                m.OnRegister();
            }
        }

        /// <summary>Calls OnRemove on the view's mediators and destroys them; the view may register again.</summary>
        internal static void Unmap(MonoBehaviour view)
        {
            var iv = view as IView;
            if (iv != null) iv.registeredWithContext = false;
            KeyValuePair<MediationBinder, List<Mediator>> r;
            if (!registered.TryGetValue(view, out r)) return;
            registered.Remove(view);
            foreach (var m in r.Value)
            {
                m.OnRemove();
                UnityEngine.Object.Destroy(m);
            }
        }
    }
}
