// Stand-in for StrangeIoC (not available here): the binder shape of the cross-context bridge.
namespace strange.framework.api
{
    public interface IBinder
    {
        void Bind(object key);
    }
}
