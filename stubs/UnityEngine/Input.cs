// Stand-in for the Unity 4 engine: Input (mouse, keys, axes and joysticks, fed by the host or a test).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static string[] joysticks = new string[0];
        static bool buttonHeld, buttonDown, clickHeld;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is modelled here, so GetMouseButton and GetMouseButtonDown always give
        /// false for the right or middle button, unlike Unity, which reports those buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (buttonHeld || clickHeld); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis that was never set reads 0 in this stub, whereas Unity throws an
            // ArgumentException for an axis name not set up in its input settings.
            return axes.TryGetValue(axisName, out v) ? v : 0;
        }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

        /// <summary>Host and tests: an axis value held until changed.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetJoysticks(params string[] names) { joysticks = names; }
        public static void SetKey(KeyCode key, bool held) { if (held) keysHeld.Add(key); else keysHeld.Remove(key); }

        /// <summary>Host and tests: moves the mouse (screen coordinates, y up) and holds or releases the left button.</summary>
        public static void SetMouse(Vector3 screenPosition, bool leftButtonHeld)
        {
            if (leftButtonHeld && !buttonHeld) buttonDown = true;
            mousePosition = screenPosition;
            buttonHeld = leftButtonHeld;
        }

        internal static void Click(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            buttonDown = clickHeld = true;
        }

        internal static void KeyDown(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            buttonDown = clickHeld = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            keysHeld.Clear();
            keysDown.Clear();
            joysticks = new string[0];
            buttonHeld = buttonDown = clickHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
