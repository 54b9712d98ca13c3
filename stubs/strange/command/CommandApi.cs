// Stand-in for StrangeIoC (not available here): command binder interfaces.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        /// <summary>The binding of the commands run when the event is dispatched on the context dispatcher.</summary>
        ICommandBinding Bind(object evt);
    }

    public interface ICommandBinding
    {
        /// <summary>Adds a command; several run in binding order.</summary>
        ICommandBinding To<T>();
        /// <summary>The binding is dropped after its first dispatch.</summary>
        ICommandBinding Once();
    }

    public enum CommandExceptionType
    {
        /// <summary>A bound command does not override Execute().</summary>
        EXECUTE_OVERRIDE
    }
}
