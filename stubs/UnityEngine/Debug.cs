// Stand-in for the Unity 4 engine: Debug (log lines go to the host's console list, and to stdout when it echoes).
namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string line)
        {
            Host.Console.Add(line);
            if (Host.Echo) System.Console.WriteLine(line);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(System.Exception exception) { Write("Error: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color)) { }
    }
}
