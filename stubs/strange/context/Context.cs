// Stand-in for StrangeIoC (not available here): contexts (Context, MVCSContext) and the cross-context bridge.
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.framework.api;

namespace strange.extensions.context.impl
{
    /// <summary>
    /// Event keys whose dispatch on any context's dispatcher also goes to the cross-context
    /// dispatcher, and from it to every other context's dispatcher (listeners and commands).
    /// One bridge, made by the first context, serves all contexts.
    /// </summary>
    public class CrossContextBridge : IBinder
    {
        readonly HashSet<object> keys = new HashSet<object>();
        internal readonly EventDispatcher crossDispatcher;
        internal CrossContextBridge(EventDispatcher crossDispatcher) { this.crossDispatcher = crossDispatcher; }
        public void Bind(object key) { keys.Add(key); }
        internal bool Has(object key) { return keys.Contains(key); }
    }

    /// <summary>
    /// The first context made (while it lives) is firstContext: it owns the shared pieces (the
    /// cross-context injection binder, dispatcher and bridge); every later context joins it.
    /// </summary>
    public abstract class Context : IContext
    {
        public static IContext firstContext;

        public abstract IEventDispatcher dispatcher { get; }
        public abstract void Launch();
        public abstract void AddView(object view);
        public abstract void RemoveView(object view);
        public abstract void RemoveContext(IContext context);
    }

    public class MVCSContext : Context
    {
        readonly InjectionBinder injector;
        readonly EventDispatcher contextDispatcher;
        readonly MediationBinder mediator;
        readonly CommandBinder commands;
        readonly CrossContextBridge bridge;
        readonly InjectionBinder crossInjector;

        public MVCSContext(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC) { }

        /// <summary>Makes the core bindings, runs mapBindings, injects the context view; launches unless MANUAL_LAUNCH.</summary>
        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
        {
            var first = firstContext as MVCSContext;
            if (first == null)
            {
                firstContext = this;
                crossInjector = new InjectionBinder(null);
                var cross = new EventDispatcher { contexts = new List<EventDispatcher>() };
                bridge = new CrossContextBridge(cross);
                crossInjector.Bind<IEventDispatcher>().ToValue(cross).ToName(ContextKeys.CROSS_CONTEXT_DISPATCHER);
            }
            else
            {
                crossInjector = first.crossInjector;
                bridge = first.bridge;
            }
            injector = new InjectionBinder(crossInjector);
            contextDispatcher = new EventDispatcher { bridge = bridge };
            commands = new CommandBinder(injector);
            contextDispatcher.trigger = commands.Trigger;
            mediator = new MediationBinder(injector);
            injector.Bind<IContext>().ToValue(this).ToName(ContextKeys.CONTEXT);
            injector.Bind<GameObject>().ToValue(view == null ? null : view.gameObject).ToName(ContextKeys.CONTEXT_VIEW);
            injector.Bind<IEventDispatcher>().ToValue(contextDispatcher).ToName(ContextKeys.CONTEXT_DISPATCHER);
            injector.Bind<IEventDispatcher>().To<EventDispatcher>();
            bridge.crossDispatcher.contexts.Add(contextDispatcher);

            mapBindings();
            if (view is IView) mediator.Map(view);
            if ((flags & ContextStartupFlags.MANUAL_LAUNCH) == 0) Launch();
        }

        public IInjectionBinder injectionBinder { get { return injector; } }
        public ICommandBinder commandBinder { get { return commands; } }
        public IMediationBinder mediationBinder { get { return mediator; } }
        public IBinder crossContextBridge { get { return bridge; } }
        public override IEventDispatcher dispatcher { get { return contextDispatcher; } }

        /// <summary>Where a context makes its bindings; runs once, in the constructor.</summary>
        protected virtual void mapBindings() { }

        /// <summary>Dispatches ContextEvent.START: the commands bound to it run now.</summary>
        public override void Launch() { contextDispatcher.Dispatch(ContextEvent.START); }

        /// <summary>Registers a view with this context: injects it and adds its bound mediators (once).</summary>
        public override void AddView(object view) { mediator.Map((MonoBehaviour)view); }

        /// <summary>Removes the view's mediators (OnRemove, then destroyed).</summary>
        public override void RemoveView(object view) { MediationBinder.Unmap((MonoBehaviour)view); }

        /// <summary>The instance bound to T (unnamed), or default when nothing is.</summary>
        public T GetComponent<T>()
        {
            return injector.HasBinding(typeof(T), null) ? (T)injector.GetInstance(typeof(T), null) : default(T);
        }

        /// <summary>The context leaves the cross-context dispatcher; removing the first context clears firstContext.</summary>
        public override void RemoveContext(IContext context)
        {
            var c = context as MVCSContext;
            if (c == null) return;
            bridge.crossDispatcher.contexts.Remove(c.contextDispatcher);
            if (c == firstContext) firstContext = null;
        }
    }
}
