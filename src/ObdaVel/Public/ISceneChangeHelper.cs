/*
 * Single-method contract whose callback is invoked once a scene unload completes.
 */
namespace ObdaVel.Public
{
    public interface ISceneChangeHelper
    {
        void CallBackOnUnloadComplete();
    }
}
