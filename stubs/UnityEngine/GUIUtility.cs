// Stand-in for the Unity 4 engine: GUIUtility (control IDs, hot and keyboard control, state objects, GUI/screen points).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIUtility
    {
        static readonly Dictionary<KeyValuePair<Type, int>, object> s_States = new Dictionary<KeyValuePair<Type, int>, object>();
        // Absolute origins (top-level GUI coordinates) of the open groups, areas, windows and scroll views.
        static List<Vector2> s_Clips = new List<Vector2>();

        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }

        // IDs count up from the calling behaviour's own base in every pass, so the same calls get the
        // same IDs in every pass (the hint is not needed for that).
        public static int GetControlID(FocusType focus) { return GUIRunner.NextControlID(); }
        public static int GetControlID(int hint, FocusType focus) { return GUIRunner.NextControlID(); }

        // One instance per type and control ID, kept across frames.
        public static object GetStateObject(Type t, int controlID)
        {
            KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(t, controlID);
            object o;
            if (!s_States.TryGetValue(key, out o) || o == null || o.GetType() != t)
                s_States[key] = o = Activator.CreateInstance(t, true);
            return o;
        }

        internal static Vector2 clipOrigin { get { return s_Clips.Count > 0 ? s_Clips[s_Clips.Count - 1] : Vector2.zero; } }

        // From the current group's coordinates to the screen's GUI coordinates (through GUI.matrix).
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint)
        {
            return GUI.matrix.MultiplyPoint(clipOrigin + guiPoint);
        }

        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
        {
            return (Vector2)GUI.matrix.inverse.MultiplyPoint(screenPoint) - clipOrigin;
        }

        // As Unity: the pivot is taken in the current group, and the new transform goes before the old matrix.
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Vector3 p = clipOrigin + pivotPoint;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
                * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Vector3 p = clipOrigin + pivotPoint;
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one)
                * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }

        // A rect in the current group's coordinates as the screen rect it covers (the bounding box
        // of its corners through GUI.matrix).
        internal static Rect ToScreenRect(Rect r)
        {
            Vector2 a = GUIToScreenPoint(new Vector2(r.x, r.y)), b = GUIToScreenPoint(new Vector2(r.xMax, r.y));
            Vector2 c = GUIToScreenPoint(new Vector2(r.x, r.yMax)), d = GUIToScreenPoint(new Vector2(r.xMax, r.yMax));
            float x0 = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), x1 = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
            float y0 = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)), y1 = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }

        // Opens a group whose origin is at local point p of the current one.
        internal static void PushClip(Vector2 p) { s_Clips.Add(clipOrigin + p); }

        internal static void PopClip()
        {
            if (s_Clips.Count > 0) s_Clips.RemoveAt(s_Clips.Count - 1);
        }

        // For a window: a fresh stack whose only group is at an absolute origin; returns the old one.
        internal static List<Vector2> SwapClips(Vector2 absoluteOrigin)
        {
            List<Vector2> old = s_Clips;
            s_Clips = new List<Vector2> { absoluteOrigin };
            return old;
        }

        internal static void RestoreClips(List<Vector2> clips) { s_Clips = clips; }

        internal static void ResetCall() { s_Clips = new List<Vector2>(); }

        internal static void ResetAll()
        {
            ResetCall();
            s_States.Clear();
            hotControl = 0;
            keyboardControl = 0;
        }
    }
}
