// Stand-in for the Unity 4 engine: GUIRunner (the frame's OnGUI stage: Layout, one pass per input event, Repaint).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class GUIRunner
    {
        const int IdsPerHandler = 10000;

        static readonly List<Event> s_Queue = new List<Event>();
        // Each behaviour (or handler) gets its own block of control IDs, kept across frames.
        static readonly Dictionary<object, int> s_Keys = new Dictionary<object, int>();
        static int s_NextId;

        internal static bool inPass;
        internal static Event currentEvent;
        internal static EventType passType = EventType.Ignore;
        // The windows the current OnGUI call opened, run when it returns.
        internal static readonly List<Action> windows = new List<Action>();

        // MouseDown/MouseUp with mousePosition in GUI coordinates (y down), KeyDown/KeyUp with keyCode and character.
        public static void Enqueue(Event e)
        {
            if (e != null) s_Queue.Add(e);
        }

        // Once per frame. handlers() is asked afresh before each pass; each handler is one behaviour's OnGUI.
        public static void RunFrame(Func<IList<Action>> handlers)
        {
            Pass(handlers, MakeEvent(EventType.Layout));
            Event[] events = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (Event e in events)
                Pass(handlers, e);
            ScreenLog.Clear();
            Pass(handlers, MakeEvent(EventType.Repaint));
        }

        static void Pass(Func<IList<Action>> handlers, Event e)
        {
            IList<Action> list = handlers == null ? null : handlers();
            if (list == null) return;
            inPass = true;
            currentEvent = e;
            passType = e.type;
            try
            {
                foreach (Action h in list)
                {
                    if (h == null) continue;
                    BeginCall(h);
                    try
                    {
                        h();
                        for (int i = 0; i < windows.Count; i++) windows[i]();
                    }
                    catch (Exception ex)
                    {
                        Exception shown = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        Debug.LogError(shown.ToString());
                    }
                }
            }
            finally
            {
                inPass = false;
                currentEvent = null;
                passType = EventType.Ignore;
            }
        }

        // Per-call state, as Unity gives each OnGUI call. The ID block is keyed by the behaviour the
        // handler is bound to or captures (else the delegate), so IDs stay the same in every pass and
        // frame even when other handlers come or go.
        static void BeginCall(Action h)
        {
            object key = KeyOf(h);
            int n;
            if (!s_Keys.TryGetValue(key, out n))
                s_Keys[key] = n = s_Keys.Count % (int.MaxValue / IdsPerHandler - 1) + 1;
            s_NextId = n * IdsPerHandler;
            windows.Clear();
            GUI.ResetCall();
            GUILayoutUtility.ResetCall();
            GUIUtility.ResetCall();
        }

        static object KeyOf(Action h)
        {
            object t = h.Target;
            if (t == null || t is Object) return t ?? h;
            foreach (FieldInfo f in t.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    object o = f.GetValue(t);
                    if (o != null) return o;
                }
            return h;
        }

        internal static int NextControlID() { return ++s_NextId; }

        // An event at the current mouse position (Input.mousePosition turned into GUI coordinates).
        internal static Event MakeEvent(EventType type)
        {
            Vector3 m = Input.mousePosition;
            return new Event { type = type, mousePosition = new Vector2(m.x, Screen.height - m.y) };
        }

        // Everything back to the start (for Host.Reset).
        public static void Reset()
        {
            s_Queue.Clear();
            s_Keys.Clear();
            s_NextId = 0;
            inPass = false;
            currentEvent = null;
            passType = EventType.Ignore;
            GUI.ResetAll();
            GUILayoutUtility.ResetCall();
            GUIUtility.ResetAll();
            ScreenLog.Clear();
        }
    }
}
