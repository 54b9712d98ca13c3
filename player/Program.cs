// The host's part: what the Unity player does for the game (it will build the Main scene and run the frame loop).
namespace UnityHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
