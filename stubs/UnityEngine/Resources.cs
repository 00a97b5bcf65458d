// Stand-in for the Unity 4 engine: Resources (text files under Resources/ beside the program, prefabs the host registered, blank placeholder art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance == typeof(GameObject))
            {
                GameObject prefab;
                return prefabs.TryGetValue(path, out prefab) ? prefab : null;
            }
            if (systemTypeInstance == typeof(TextAsset))
            {
                // Only .xml and .txt files are tried, in that order, whereas Unity also loads text
                // assets from other extensions such as .bytes and .html.
                foreach (var ext in new[] { ".xml", ".txt" })
                {
                    var file = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                return null;
            }
            // Movie, audio and texture requests never fail here: any path gives a new empty
            // object, whereas Unity returns null for a path with no asset behind it.
            if (systemTypeInstance == typeof(MovieTexture)) return new MovieTexture { name = path };
            if (systemTypeInstance == typeof(AudioClip)) return new AudioClip { name = path };
            if (typeof(Texture).IsAssignableFrom(systemTypeInstance)) return new Texture2D(64, 64) { name = path };
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(TextAsset)) ?? Load(path, typeof(GameObject)); }
    }
}
