// Stand-in for the Unity 4 engine: GUI (the immediate-mode controls; they draw into the screen log).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_DefaultSkin = new GUISkin();
        static GUISkin s_Skin;
        static string s_NextControlName = "";

        public static GUISkin skin
        {
            get { return s_Skin ?? s_DefaultSkin; }
            set { s_Skin = value == null ? null : value; }   // null (or destroyed) restores the default skin
        }

        public static string tooltip { get; set; } = "";
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        // ---- labels, boxes, textures

        public static void Label(Rect position, string text) { Label(position, GUIContent.Temp(text), skin.label); }
        public static void Label(Rect position, Texture image) { Label(position, image, skin.label); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, GUIContent.Temp(text), style); }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            if (image != null) Label(position, GUIContent.Temp(image), style);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Hover(position, content);
            Log("Label", position, content, style);
        }

        public static void Box(Rect position, string text) { Box(position, GUIContent.Temp(text), skin.box); }
        public static void Box(Rect position, Texture image) { Box(position, GUIContent.Temp(image), skin.box); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, GUIContent.Temp(text), style); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, GUIContent.Temp(image), style); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            Hover(position, content);
            Log("Box", position, content, style);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (GUIRunner.passType != EventType.Repaint) return;
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            Log("Texture", position, GUIContent.Temp(image), null);
        }

        // ---- buttons and toggles

        public static bool Button(Rect position, string text) { return Button(position, GUIContent.Temp(text), skin.button); }
        public static bool Button(Rect position, Texture image) { return Button(position, GUIContent.Temp(image), skin.button); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, GUIContent.Temp(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, GUIContent.Temp(image), style); }

        // Fires on a MouseUp inside after a MouseDown inside (it holds hotControl in between).
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            Hover(position, content);
            Log("Button", position, content, style);
            return Click(position, id);
        }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, GUIContent.Temp(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, GUIContent.Temp(image), skin.toggle); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, GUIContent.Temp(text), style); }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, GUIContent.Temp(image), style); }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            Hover(position, content);
            Log("Toggle", position, content, style, value);
            return Click(position, id) ? !value : value;
        }

        // One control: a click on an item returns its index (on MouseUp, as Unity).
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return SelectionGrid(position, selected, Contents(texts), xCount, skin.button); }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return SelectionGrid(position, selected, content, xCount, skin.button); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return SelectionGrid(position, selected, Contents(texts), xCount, style); }

        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            int n = contents == null ? 0 : contents.Length;
            if (n == 0) return selected;
            xCount = Math.Max(1, xCount);
            int rows = (n + xCount - 1) / xCount;
            float w = position.width / xCount, h = position.height / rows;
            // Cells tile the rect with no gap here, unlike Unity, which spaces them by the style's
            // margins.
            Func<int, Rect> cell = i => new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
            for (int i = 0; i < n; i++)
            {
                Hover(cell(i), contents[i]);
                Log("SelectionGrid item", cell(i), contents[i], style, i == selected);
            }
            if (Click(position, id))
            {
                Vector2 m = Event.current.mousePosition;
                for (int i = 0; i < n; i++)
                    if (cell(i).Contains(m)) return i;
            }
            return selected;
        }

        // ---- text fields

        public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
        public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return DoTextField(position, text, maxLength, style, '\0'); }

        public static string PasswordField(Rect position, string password, char maskChar) { return PasswordField(position, password, maskChar, -1, skin.textField); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return PasswordField(position, password, maskChar, maxLength, skin.textField); }
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return PasswordField(position, password, maskChar, -1, style); }
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) { return DoTextField(position, password, maxLength, style, maskChar == '\0' ? '*' : maskChar); }

        // Pressing it (a MouseDown inside, as Click takes it) gives it keyboard focus; then KeyDown characters append and Backspace deletes.
        static string DoTextField(Rect position, string text, int maxLength, GUIStyle style, char mask)
        {
            text = text ?? "";
            int id = GUIUtility.GetControlID(FocusType.Keyboard);
            string name = s_NextControlName;
            s_NextControlName = "";
            Event e = Event.current;
            Click(position, id);
            if (GUIUtility.hotControl == id) GUIUtility.keyboardControl = id;
            // There is no cursor or selection here, unlike Unity's field, where typing and
            // Backspace act at the cursor and arrow keys move it.
            if (e.GetTypeForControl(id) == EventType.KeyDown && GUIUtility.keyboardControl == id)
            {
                if (e.keyCode == KeyCode.Backspace || e.character == '\b')
                {
                    if (text.Length > 0) text = text.Substring(0, text.Length - 1);
                    e.Use();
                }
                else if (e.character != '\0' && !char.IsControl(e.character))
                {
                    if (maxLength < 0 || text.Length < maxLength) text += e.character;
                    e.Use();
                }
            }
            string shown = mask == '\0' ? text : new string(mask, text.Length);
            Log(mask == '\0' ? "TextField" : "PasswordField", position, GUIContent.Temp(shown), style, GUIUtility.keyboardControl == id, name);
            return text;
        }

        public static void SetNextControlName(string name) { s_NextControlName = name ?? ""; }

        // ---- groups

        public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
        public static void BeginGroup(Rect position, string text) { BeginGroup(position, GUIContent.Temp(text), GUIStyle.none); }
        public static void BeginGroup(Rect position, Texture image) { BeginGroup(position, GUIContent.Temp(image), GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIContent content) { BeginGroup(position, content, GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
        public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, GUIContent.Temp(text), style); }
        public static void BeginGroup(Rect position, Texture image, GUIStyle style) { BeginGroup(position, GUIContent.Temp(image), style); }

        // Contents are placed (and the mouse read) relative to the group's top left corner; no clipping.
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
        {
            Background("Group", position, content, style);
            GUIUtility.PushClip(new Vector2(position.x, position.y));
        }

        public static void EndGroup() { GUIUtility.PopClip(); }

        // ---- windows: as the engine, the function runs after the calling OnGUI returns (with the skin
        // the window was given), in a group at the window's rect on the screen

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return DoWindow(id, clientRect, func, GUIContent.Temp(text), skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image) { return DoWindow(id, clientRect, func, GUIContent.Temp(image), skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return DoWindow(id, clientRect, func, content, skin.window); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, GUIContent.Temp(text), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style) { return DoWindow(id, clientRect, func, GUIContent.Temp(image), style); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) { return DoWindow(id, clientRect, func, title, style); }

        internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style)
        {
            GUISkin windowSkin = s_Skin;
            if (GUIRunner.inPass) GUIRunner.windows.Add(() => { s_Skin = windowSkin; RunWindow(id, clientRect, func, title, style); });
            else RunWindow(id, clientRect, func, title, style);
            return clientRect;
        }

        static void RunWindow(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style)
        {
            List<Vector2> clips = GUIUtility.SwapClips(new Vector2(clientRect.x, clientRect.y));
            object layout = GUILayoutUtility.BeginWindow(style);
            try
            {
                Rect local = new Rect(0f, 0f, clientRect.width, clientRect.height);
                Hover(local, title);
                Log("Window", local, title, style);
                if (func != null) func(id);
            }
            finally
            {
                GUILayoutUtility.EndWindow(layout);
                GUIUtility.RestoreClips(clips);
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which brings the window to the front and gives
        /// it focus.
        /// </summary>
        public static void FocusWindow(int windowID) { }
        /// <summary>
        /// Both DragWindow overloads do nothing here; in Unity they let the mouse drag the window,
        /// which changes the rect Window returns, whereas this stub always returns the rect it was
        /// given.
        /// </summary>
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }

        // ---- shared by the controls

        internal static GUIContent[] Contents(string[] texts)
        {
            if (texts == null) return new GUIContent[0];
            return Array.ConvertAll(texts, t => new GUIContent(t));
        }

        // A MouseDown inside takes hotControl; the MouseUp that releases it is a click if inside.
        internal static bool Click(Rect position, int id)
        {
            // GUI.enabled is not checked here, unlike Unity, where controls drawn while it is
            // false ignore input; in this stub a disabled button still clicks and a disabled text
            // field still takes focus.
            Event e = Event.current;
            switch (e.GetTypeForControl(id))
            {
                case EventType.MouseDown:
                    if (position.Contains(e.mousePosition))
                    {
                        GUIUtility.hotControl = id;
                        e.Use();
                    }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id)
                    {
                        GUIUtility.hotControl = 0;
                        e.Use();
                        return position.Contains(e.mousePosition);
                    }
                    break;
            }
            return false;
        }

        // The tooltip of a control under the mouse becomes GUI.tooltip.
        internal static void Hover(Rect position, GUIContent content)
        {
            if (content != null && !string.IsNullOrEmpty(content.tooltip) && position.Contains(Event.current.mousePosition))
                tooltip = content.tooltip;
        }

        // A group or area background: logged when it shows a style or content.
        internal static void Background(string kind, Rect position, GUIContent content, GUIStyle style)
        {
            content = content ?? GUIContent.none;
            bool styled = style != null && style != GUIStyle.none && style.name.Length > 0;
            if (!styled && content.text.Length == 0 && content.image == null) return;
            Hover(position, content);
            Log(kind, position, content, style);
        }

        // Records what the Repaint pass draws; the rect is given in the current group's coordinates.
        internal static void Log(string kind, Rect position, GUIContent content, GUIStyle style, bool on = false, string name = "")
        {
            if (GUIRunner.passType != EventType.Repaint) return;
            content = content ?? GUIContent.none;
            ScreenLog.Add(new ScreenLogEntry
            {
                kind = kind,
                text = content.text ?? "",
                tooltip = content.tooltip ?? "",
                style = style == null ? "" : style.name,
                name = name,
                rect = GUIUtility.ToScreenRect(position),
                on = on,
                enabled = enabled,
                image = content.image != null ? content.image.name : null
            });
        }

        internal static void ResetCall()
        {
            matrix = Matrix4x4.identity;
            color = contentColor = backgroundColor = Color.white;
            enabled = true;
            s_Skin = null;
            tooltip = "";
            s_NextControlName = "";
        }

        internal static void ResetAll()
        {
            ResetCall();
            s_DefaultSkin = new GUISkin();
        }
    }
}
