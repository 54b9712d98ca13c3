// Stand-in for StrangeIoC (not available here): the command base and the command binder.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.impl
{
    /// <summary>
    /// Made, injected and executed for each dispatch of an event it is bound to. Retain() keeps it
    /// alive past Execute (it waits for a callback); Release() ends it.
    /// </summary>
    public class Command
    {
        internal CommandBinder binder;
        public bool retain { get; private set; }

        public virtual void Execute()
        {
            throw new CommandException(GetType().FullName + " does not override Execute()", CommandExceptionType.EXECUTE_OVERRIDE);
        }

        public virtual void Retain() { retain = true; }

        public virtual void Release()
        {
            retain = false;
            if (binder != null) binder.active.Remove(this);
        }
    }

    public class CommandBinding : ICommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool once;
        public ICommandBinding To<T>() { commands.Add(typeof(T)); return this; }
        public ICommandBinding Once() { once = true; return this; }
    }

    /// <summary>Runs the commands bound to an event when the context dispatcher dispatches it.</summary>
    public class CommandBinder : ICommandBinder
    {
        readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
        readonly InjectionBinder injectionBinder;
        internal readonly HashSet<Command> active = new HashSet<Command>();  // retained, not yet released

        public CommandBinder(InjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

        public ICommandBinding Bind(object evt)
        {
            CommandBinding b;
            if (!bindings.TryGetValue(evt, out b)) bindings[evt] = b = new CommandBinding();
            return b;
        }

        internal void Trigger(IEvent evt)
        {
            CommandBinding b;
            if (!bindings.TryGetValue(evt.type, out b)) return;
            if (b.once) bindings.Remove(evt.type);
            var extras = new Dictionary<Type, object> { { typeof(IEvent), evt } };
            foreach (var t in b.commands.ToArray())
            {
                var cmd = (Command)Activator.CreateInstance(t, true);
                cmd.binder = this;
                injectionBinder.Inject(cmd, extras);
                active.Add(cmd);
                cmd.Execute();
                if (!cmd.retain) active.Remove(cmd);
            }
        }
    }
}
