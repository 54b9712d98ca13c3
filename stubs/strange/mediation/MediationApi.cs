// Stand-in for StrangeIoC (not available here): view and mediation binder interfaces.
namespace strange.extensions.mediation.api
{
    /// <summary>A MonoBehaviour a context injects (and mediates when its type is bound).</summary>
    public interface IView
    {
        bool registeredWithContext { get; set; }
    }

    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
    }

    public interface IMediationBinding
    {
        /// <summary>Adds a mediator component made for each registered view of the bound type.</summary>
        IMediationBinding To<T>();
    }
}
