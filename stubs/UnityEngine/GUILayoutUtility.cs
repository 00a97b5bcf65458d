// Stand-in for the Unity 4 engine: GUILayoutUtility (the automatic layout: places each control after the last).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // One deterministic pass: every GUILayout call is placed at once after the previous one of its
    // group (top to bottom, or left to right in a horizontal group), so every event pass gives the
    // same rects. Flexible space takes no room; nothing is stretched.
    public static class GUILayoutUtility
    {
        sealed class Group
        {
            public bool horizontal;
            public bool area;       // an area: begins its own layout and takes no room in its parent
            public bool scroll;     // a scroll view: its own coordinates, takes room in its parent
            public Vector2 origin;  // where the contents start, in the group's coordinates
            public Vector2 position; // a scroll view's place in its parent
            public float along, across;

            public Vector2 next { get { return horizontal ? new Vector2(origin.x + along, origin.y) : new Vector2(origin.x, origin.y + along); } }
            public Vector2 size { get { return horizontal ? new Vector2(along, across) : new Vector2(across, along); } }

            public void Advance(Vector2 s)
            {
                along += horizontal ? s.x : s.y;
                across = Math.Max(across, horizontal ? s.y : s.x);
            }
        }

        static List<Group> s_Stack = new List<Group>();
        static Rect s_LastRect;

        // Outside any area the top-level layout starts at the group's origin.
        static Group top
        {
            get
            {
                if (s_Stack.Count == 0) s_Stack.Add(new Group());
                return s_Stack[s_Stack.Count - 1];
            }
        }

        public static Rect GetRect(GUIContent content, GUIStyle style)
        {
            return GetRect(content, style, null);
        }

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return Place(Size((style ?? GUIStyle.none).CalcSize(content), style, options));
        }

        public static Rect GetRect(float width, float height, params GUILayoutOption[] options)
        {
            return Place(Size(new Vector2(width, height), null, options));
        }

        // In the coordinates of the group it was placed in, as Unity's.
        public static Rect GetLastRect() { return s_LastRect; }

        // The style's fixed size first, else the Width/Height options, else the natural size; then Min/Max.
        internal static Vector2 Size(Vector2 natural, GUIStyle style, GUILayoutOption[] options)
        {
            float w = natural.x, h = natural.y;
            bool fixedW = style != null && style.fixedWidth > 0f, fixedH = style != null && style.fixedHeight > 0f;
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o == null) continue;
                    switch (o.kind)
                    {
                        case GUILayoutOption.Kind.Width: if (!fixedW) w = o.value; break;
                        case GUILayoutOption.Kind.Height: if (!fixedH) h = o.value; break;
                    }
                }
            if (options != null)
                foreach (GUILayoutOption o in options)
                {
                    if (o == null) continue;
                    switch (o.kind)
                    {
                        case GUILayoutOption.Kind.MinWidth: w = Math.Max(w, o.value); break;
                        case GUILayoutOption.Kind.MaxWidth: w = Math.Min(w, o.value); break;
                        case GUILayoutOption.Kind.MinHeight: h = Math.Max(h, o.value); break;
                        case GUILayoutOption.Kind.MaxHeight: h = Math.Min(h, o.value); break;
                    }
                }
            return new Vector2(w, h);
        }

        internal static Rect Place(Vector2 size)
        {
            Group g = top;
            Vector2 p = g.next;
            g.Advance(size);
            return s_LastRect = new Rect(p.x, p.y, size.x, size.y);
        }

        internal static void Space(float pixels)
        {
            top.along += pixels;
        }

        internal static void BeginGroup(bool horizontal)
        {
            Vector2 p = top.next;
            s_Stack.Add(new Group { horizontal = horizontal, origin = p });
        }

        internal static void EndGroup()
        {
            if (s_Stack.Count == 0 || top.area || top.scroll) return;
            Group g = Pop();
            Vector2 s = g.size;
            top.Advance(s);
            s_LastRect = new Rect(g.origin.x, g.origin.y, s.x, s.y);
        }

        // The area's rect is in the current group's coordinates; its contents start inside its padding.
        internal static void BeginArea(Rect rect, GUIStyle style)
        {
            GUIUtility.PushClip(new Vector2(rect.x, rect.y));
            RectOffset pad = (style ?? GUIStyle.none).padding;
            s_Stack.Add(new Group { area = true, origin = new Vector2(pad.left, pad.top) });
        }

        internal static void EndArea()
        {
            while (s_Stack.Count > 0)
            {
                Group g = Pop();
                if (g.scroll) GUIUtility.PopClip();
                if (g.area) { GUIUtility.PopClip(); return; }
            }
        }

        // The view sits at the next place of its parent; its contents are shifted by -scroll.
        internal static void BeginScrollView(Vector2 scroll)
        {
            Vector2 p = top.next;
            s_Stack.Add(new Group { scroll = true, position = p });
            GUIUtility.PushClip(p - scroll);
        }

        internal static void EndScrollView()
        {
            while (s_Stack.Count > 0 && !top.area)
            {
                Group g = Pop();
                if (!g.scroll) continue;
                GUIUtility.PopClip();
                Vector2 s = g.size;
                top.Advance(s);
                s_LastRect = new Rect(g.position.x, g.position.y, s.x, s.y);
                return;
            }
        }

        static Group Pop()
        {
            Group g = s_Stack[s_Stack.Count - 1];
            s_Stack.RemoveAt(s_Stack.Count - 1);
            return g;
        }

        // A window lays out its own contents from its style's padding; returns the outer layout.
        internal static object BeginWindow(GUIStyle style)
        {
            object saved = new KeyValuePair<List<Group>, Rect>(s_Stack, s_LastRect);
            RectOffset pad = (style ?? GUIStyle.none).padding;
            s_Stack = new List<Group> { new Group { origin = new Vector2(pad.left, pad.top) } };
            return saved;
        }

        internal static void EndWindow(object saved)
        {
            KeyValuePair<List<Group>, Rect> s = (KeyValuePair<List<Group>, Rect>)saved;
            s_Stack = s.Key;
            s_LastRect = s.Value;
        }

        internal static void ResetCall()
        {
            s_Stack = new List<Group>();
            s_LastRect = new Rect(0f, 0f, 1f, 1f);
        }
    }
}
