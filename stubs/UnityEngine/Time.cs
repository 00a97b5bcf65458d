// Stand-in for the Unity 4 engine: Time (game time advances by one fixed step per frame).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return fixedDeltaTime; } }
        public static float smoothDeltaTime { get { return fixedDeltaTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get; internal set; }
        internal static float levelLoadTime;
    }
}
