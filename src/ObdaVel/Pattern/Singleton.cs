/*
 * Gives each type T one shared instance, held in a static readonly field of a nested class and
 * returned by Instance.
 */
namespace ObdaVel.Pattern
{
    public class Singleton<T> where T : new()
    {
        public Singleton(){}

        private class SingletonCreator
        {
            internal static readonly T instance = new T();
        }

        public static T Instance
        {
            get { return SingletonCreator.instance; }
        }
    }
}
