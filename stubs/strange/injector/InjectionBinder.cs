// Stand-in for StrangeIoC (not available here): the injection binder, resolving [Inject] properties by type and name.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        internal InjectionBinder owner;
        internal readonly Type key;
        internal object name;
        internal Type concrete;
        internal bool singleton, hasValue;
        internal object value;

        internal InjectionBinding(InjectionBinder owner, Type key) { this.owner = owner; this.key = key; concrete = key; }

        public IInjectionBinding To<T>() { concrete = typeof(T); return this; }
        public IInjectionBinding ToSingleton() { singleton = true; return this; }
        public IInjectionBinding ToValue(object o) { value = o; hasValue = true; return this; }
        public IInjectionBinding ToName(object n) { owner.Move(this, owner, n); return this; }
        public IInjectionBinding CrossContext() { if (owner.cross != null) owner.Move(this, owner.cross, name); return this; }
    }

    /// <summary>
    /// One per context. Lookups try this binder, then the cross-context binder shared by all
    /// contexts (the first context's). New instances are injected from the binder that asked.
    /// </summary>
    public class InjectionBinder : IInjectionBinder
    {
        readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();
        internal readonly InjectionBinder cross;
        static readonly Dictionary<Type, List<(PropertyInfo, object)>> points = new Dictionary<Type, List<(PropertyInfo, object)>>();

        /// <param name="cross">the shared binder; null when this is the shared binder.</param>
        public InjectionBinder(InjectionBinder cross) { this.cross = cross; }

        public IInjectionBinding Bind<T>()
        {
            var b = new InjectionBinding(this, typeof(T));
            bindings[(b.key, null)] = b;
            return b;
        }

        internal void Move(InjectionBinding b, InjectionBinder to, object newName)
        {
            InjectionBinding cur;
            if (bindings.TryGetValue((b.key, b.name), out cur) && cur == b) bindings.Remove((b.key, b.name));
            b.name = newName;
            b.owner = to;
            to.bindings[(b.key, newName)] = b;
        }

        InjectionBinding Find(Type t, object name)
        {
            InjectionBinding b;
            if (bindings.TryGetValue((t, name), out b)) return b;
            if (cross != null && cross.bindings.TryGetValue((t, name), out b)) return b;
            return null;
        }

        public bool HasBinding(Type t, object name) { return Find(t, name) != null; }

        public object GetInstance(Type t, object name)
        {
            var b = Find(t, name);
            // In this stub an unbound type raises a ContextException, whereas StrangeIoC's own
            // InjectionBinder raises an InjectionException of type NULL_BINDING.
            if (b == null)
                throw new ContextException("Nothing is bound to " + t.FullName + (name == null ? "" : " named " + name), ContextExceptionType.NULL_BINDING);
            if (b.hasValue) return b.value;
            // In this stub every instance is made with its parameterless constructor and receives
            // no [PostConstruct] call, whereas StrangeIoC can inject constructor arguments and
            // calls [PostConstruct] methods once the properties are injected.
            object o = Activator.CreateInstance(b.concrete, true);
            if (b.singleton) { b.value = o; b.hasValue = true; }
            Inject(o, null);
            return o;
        }

        /// <summary>Fills the [Inject] properties of target; extras answer unnamed injections of their types first.</summary>
        public void Inject(object target, Dictionary<Type, object> extras)
        {
            foreach (var (p, name) in InjectionPoints(target.GetType()))
            {
                object v;
                if (name == null && extras != null && extras.TryGetValue(p.PropertyType, out v)) { }
                else v = GetInstance(p.PropertyType, name);
                p.SetValue(target, v, null);
            }
        }

        static List<(PropertyInfo, object)> InjectionPoints(Type t)
        {
            List<(PropertyInfo, object)> list;
            lock (points)
            {
                if (points.TryGetValue(t, out list)) return list;
                list = new List<(PropertyInfo, object)>();
                for (var c = t; c != null && c != typeof(object); c = c.BaseType)
                    foreach (var p in c.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = (InjectAttribute)Attribute.GetCustomAttribute(p, typeof(InjectAttribute), false);
                        if (a != null && p.CanWrite) list.Add((p, a.name));
                    }
                points[t] = list;
            }
            return list;
        }
    }
}
