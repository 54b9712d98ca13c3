/*
 * Declares a single audio setup entry point, Init, and nothing else.
 */
namespace ObdaVel.Audio
{
    public interface IAudioHelper
    {
        void Init();
    }
}
