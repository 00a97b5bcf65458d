// Stand-in for the Unity 4 engine: PlayerPrefs (kept in memory; Save writes them to a file beside the program, read back when the engine starts).
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Application.dataPath, "PlayerPrefs.dat"); } }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        /// <summary>
        /// Only this call writes the file, and nothing here calls it on exit, whereas Unity also
        /// writes its prefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            using (var file = File.Create(FilePath))
                new BinaryFormatter().Serialize(file, values);
        }

        /// <summary>The prefs the last Save wrote, or none (for Host.Reset).</summary>
        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            using (var file = File.OpenRead(FilePath))
                foreach (var pair in (Dictionary<string, object>)new BinaryFormatter().Deserialize(file))
                    values[pair.Key] = pair.Value;
        }
    }
}
