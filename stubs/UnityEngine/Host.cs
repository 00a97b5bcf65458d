// Stand-in for the Unity 4 engine: the host loop (runs frames, loads registered scenes, feeds input) that the engine itself would be.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> destroyLater = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> pendingInput = new List<Action>();
        static string pendingLevel;
        static bool inFrame;

        /// <summary>Debug.Log lines; warnings and errors start with "Warning: " and "Error: ".</summary>
        public static readonly List<string> Console = new List<string>();
        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool Quit;
        public static bool Echo;
        internal static bool BuildingAsset;

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g.live && !g.destroyed).ToList(); }

        /// <summary>Clears the engine for a new run: objects, scenes, prefabs, web handlers, time, input, screen, the emulator; the prefs are read back from the file the last PlayerPrefs.Save wrote.</summary>
        public static void Reset()
        {
            foreach (var g in objects) Kill(g, false);
            objects.Clear();
            scenes.Clear();
            toDestroy.Clear();
            destroyLater.Clear();
            pendingInput.Clear();
            pendingLevel = null;
            Resources.prefabs.Clear();
            WWW.ClearHandlers();
            Physics.Reset();
            Input.Reset();
            GUIRunner.Reset();
            PlayerPrefs.Load();
            Console.Clear();
            OpenedURLs.Clear();
            Quit = false;
            Time.time = Time.levelLoadTime = 0;
            Time.frameCount = 0;
            Application.loadedLevelName = "";
            BinderData.Reset();
        }

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : index.ToString(); }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        /// <summary>Builds an asset GameObject (not in the scene, no messages) that Resources.Load finds under the path.</summary>
        public static GameObject BuildPrefab(string path, Action<GameObject> build)
        {
            BuildingAsset = true;
            try
            {
                var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(prefab);
                Resources.prefabs[path] = prefab;
                return prefab;
            }
            finally
            {
                BuildingAsset = false;
            }
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
            if (!inFrame) LoadPending();
        }

        static void LoadPending()
        {
            var name = pendingLevel;
            pendingLevel = null;
            foreach (var g in LiveObjects().Where(g => g.transform.parent == null && !g.kept)) Kill(g, true);
            objects.RemoveAll(g => g.destroyed);
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            var scene = scenes.FirstOrDefault(s => s.Key == name);
            // An unregistered name still clears the scene, which then loads empty with a warning;
            // Unity logs an error and leaves the current scene in place.
            if (scene.Value != null) scene.Value();
            else Debug.LogWarning("Level '" + name + "' is not registered; it loads empty");
        }

        internal static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            mb.EnsureAwake();
            if (mb.enabledRaw && mb.gameObject.activeInHierarchy && !mb.destroyed) Messages.Send(mb, "OnEnable");
        }

        /// <summary>A hierarchy just became active: Awake then OnEnable, object by object.</summary>
        internal static void Activated(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) Activate(c);
            foreach (var child in g.transform.children.ToArray()) Activated(child.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (active)
            {
                Activated(g);
                return;
            }
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                mb.StopAllCoroutines();
                if (mb.enabledRaw && mb.awoken) Messages.Send(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object obj, bool deferred)
        {
            if (!obj) return;
            // Outside a frame the object goes at once; Unity's Object.Destroy always waits until
            // after the current Update loop.
            if (deferred && inFrame) toDestroy.Add(obj);
            else Kill(obj, true);
        }

        internal static void DestroyLater(Object obj, float delay) { destroyLater.Add(new KeyValuePair<float, Object>(Time.time + delay, obj)); }

        /// <summary>Children first; every script of an object hears OnDisable and OnDestroy while all its components are still there.</summary>
        static void Kill(Object obj, bool notify)
        {
            if (obj.destroyed) return;
            var comp = obj as Component;
            var go = comp is Transform ? comp.gameObject : obj as GameObject;
            var doomed = go != null ? go.components.Where(c => !(c is Transform)).ToList() : new List<Component> { comp };
            if (go != null)
                foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject, notify);
            foreach (var mb in doomed.OfType<MonoBehaviour>())
            {
                if (notify && mb.gameObject.live && mb.awoken)
                {
                    if (mb.enabledRaw && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnDisable");
                    Messages.Send(mb, "OnDestroy");
                }
                mb.coroutines.Clear();
            }
            foreach (var c in doomed)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            if (go == null) return;
            go.transform.parent = null;
            go.transform.destroyed = go.destroyed = true;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(string message, bool startedOnly = true)
        {
            foreach (var mb in Behaviours())
                if (!mb.destroyed && mb.enabledRaw && mb.gameObject.activeInHierarchy && (mb.started || !startedOnly))
                    Messages.Send(mb, message);
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines and Invokes, LateUpdate, OnGUI, destruction, level load.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                foreach (var act in pendingInput.ToArray()) act();
                pendingInput.Clear();
                foreach (var mb in Behaviours())
                    if (!mb.started && mb.enabledRaw && !mb.destroyed)
                    {
                        mb.started = true;
                        Messages.Send(mb, "Start");
                    }
                Call("FixedUpdate");
                // Exactly one FixedUpdate and one physics step run per frame, and game time moves
                // by fixedDeltaTime each frame; in Unity frame length varies and a frame may run
                // zero or several fixed steps.
                Physics.Step(Time.fixedDeltaTime);
                Call("Update");
                foreach (var mb in Behaviours())
                    if (!mb.destroyed) mb.Tick();
                Call("LateUpdate");
                GUIRunner.RunFrame(() => Behaviours()
                    .Where(mb => mb.enabledRaw && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy && Messages.Has(mb, "OnGUI"))
                    .Select(mb => (Action)(() => Messages.Send(mb, "OnGUI"))).ToList());
                foreach (var later in destroyLater.Where(d => d.Key <= Time.time).ToList())
                {
                    destroyLater.Remove(later);
                    toDestroy.Add(later.Value);
                }
                foreach (var obj in toDestroy.ToArray()) Kill(obj, true);
                toDestroy.Clear();
                objects.RemoveAll(g => g.destroyed);
                if (pendingLevel != null) LoadPending();
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
                Time.time += Time.fixedDeltaTime;
            }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Seconds(float seconds)
        {
            float end = Time.time + seconds - Time.fixedDeltaTime / 2;
            while (Time.time < end) Frame();
        }

        static Vector3 ToScreen(Vector2 gui) { return new Vector3(gui.x, Screen.height - gui.y, 0); }

        /// <summary>Clicks, in the next frame, the centre of the control whose text, tooltip, style name or control name is key on the last frame's screen.</summary>
        public static bool Click(string key)
        {
            var entry = ScreenLog.Find(key);
            if (entry == null) return false;
            var at = entry.rect.center;
            pendingInput.Add(() =>
            {
                Input.Click(ToScreen(at));
                GUIRunner.Enqueue(new Event { type = EventType.MouseDown, mousePosition = at, button = 0 });
                GUIRunner.Enqueue(new Event { type = EventType.MouseUp, mousePosition = at, button = 0 });
            });
            return true;
        }

        /// <summary>Moves the mouse over the control found as Click finds it.</summary>
        public static bool Hover(string key)
        {
            var entry = ScreenLog.Find(key);
            if (entry == null) return false;
            Input.SetMouse(ToScreen(entry.rect.center), false);
            return true;
        }

        /// <summary>Types the text into the focused field in the next frame.</summary>
        public static void Type(string text)
        {
            pendingInput.Add(() =>
            {
                foreach (char ch in text)
                    GUIRunner.Enqueue(new Event { type = EventType.KeyDown, character = ch, keyCode = KeyCode.None });
            });
        }

        /// <summary>Presses and releases a key in the next frame.</summary>
        public static void Key(KeyCode key)
        {
            pendingInput.Add(() =>
            {
                Input.KeyDown(key);
                GUIRunner.Enqueue(new Event { type = EventType.KeyDown, keyCode = key });
                GUIRunner.Enqueue(new Event { type = EventType.KeyUp, keyCode = key });
            });
        }
    }
}
