// Stand-in for StrangeIoC (not available here): injection binder interfaces.
namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        /// <summary>A binding for T (unnamed); a later Bind of the same type and name replaces it.</summary>
        IInjectionBinding Bind<T>();
    }

    public interface IInjectionBinding
    {
        /// <summary>Instances are made of T (default: the bound type itself).</summary>
        IInjectionBinding To<T>();
        /// <summary>One instance, made on first use, is given to every injection.</summary>
        IInjectionBinding ToSingleton();
        /// <summary>Always gives this object.</summary>
        IInjectionBinding ToValue(object value);
        /// <summary>The binding answers [Inject(name)] instead of [Inject].</summary>
        IInjectionBinding ToName(object name);
        /// <summary>The binding moves to the shared binder every context falls back on.</summary>
        IInjectionBinding CrossContext();
    }
}
