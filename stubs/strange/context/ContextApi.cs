// Stand-in for StrangeIoC (not available here): context interfaces, keys, startup flags and events.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher { get; }
        void Launch();
        void AddView(object view);
        void RemoveView(object view);
        void RemoveContext(IContext context);
    }

    public interface IContextView
    {
        IContext context { get; set; }
    }

    /// <summary>Names of the bindings every context makes for itself.</summary>
    public enum ContextKeys
    {
        CONTEXT,
        CONTEXT_VIEW,
        CONTEXT_DISPATCHER,
        CROSS_CONTEXT_DISPATCHER
    }

    public enum ContextStartupFlags
    {
        /// <summary>Bindings are made and START is dispatched in the constructor.</summary>
        AUTOMATIC = 0,
        /// <summary>Bindings are made in the constructor; START waits for Launch().</summary>
        MANUAL_LAUNCH = 2
    }

    public enum ContextEvent
    {
        /// <summary>Dispatched on the context dispatcher by Launch().</summary>
        START
    }

    public enum ContextExceptionType
    {
        /// <summary>An injection asked for a type/name nothing is bound to.</summary>
        NULL_BINDING
    }
}
