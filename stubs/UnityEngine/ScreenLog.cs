// Stand-in for the Unity 4 engine: ScreenLog (what the last Repaint pass drew, in order: the stand-in's screen).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class ScreenLog
    {
        static readonly List<ScreenLogEntry> s_Entries = new List<ScreenLogEntry>();

        public static IReadOnlyList<ScreenLogEntry> Entries { get { return s_Entries; } }

        // The first entry with positive area whose text, tooltip, style name or control name is key, controls before labels; null if none.
        public static ScreenLogEntry Find(string key)
        {
            if (key == null) return null;
            IEnumerable<ScreenLogEntry> hits = s_Entries.Where(e => e.rect.width > 0f && e.rect.height > 0f
                && (e.text == key || e.tooltip == key || e.style == key || e.name == key));
            return hits.FirstOrDefault(e => e.IsControl) ?? hits.FirstOrDefault();
        }

        public static string Text()
        {
            return string.Join("\n", s_Entries.Select(e => e.ToString()).ToArray());
        }

        internal static void Add(ScreenLogEntry e) { s_Entries.Add(e); }
        internal static void Clear() { s_Entries.Clear(); }
    }
}
