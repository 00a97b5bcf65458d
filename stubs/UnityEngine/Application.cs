// Stand-in for the Unity 4 engine: Application (scene loading through the host's scene builders; URLs and quitting are recorded).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        /// <summary>
        /// This is fixed at true, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get { return Host.SceneIndex(loadedLevelName); } }

        public static void LoadLevel(string name) { Host.LoadLevel(name); }
        public static void LoadLevel(int index) { Host.LoadLevel(Host.SceneName(index)); }

        public static void OpenURL(string url)
        {
            Host.OpenedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.Quit = true;
            Console.WriteLine("Application.Quit");
        }
    }
}
