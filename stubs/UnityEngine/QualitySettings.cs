// Stand-in for the Unity 4 engine: QualitySettings (the chosen quality level).
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level = 3;

        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }
}
