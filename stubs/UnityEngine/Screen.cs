// Stand-in for the Unity 4 engine: Screen (the 800x600 screen the scripts lay out for).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }
}
