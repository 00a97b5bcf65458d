// Stand-in for the Unity 4 engine: Event (the GUI event an OnGUI pass is handling).
namespace UnityEngine
{
    public sealed class Event
    {
        public EventType type;
        public KeyCode keyCode;
        public char character;
        public int button;
        Vector2 m_MousePosition;

        public Event() { type = EventType.Layout; }

        public Event(Event other)
        {
            type = other.type;
            keyCode = other.keyCode;
            character = other.character;
            button = other.button;
            m_MousePosition = other.m_MousePosition;
        }

        // Set in top-level GUI coordinates (y down); read inside a pass it is local to the current
        // group, area, window or scroll view (and undoes GUI.matrix), as Unity's is.
        public Vector2 mousePosition
        {
            get { return GUIRunner.inPass ? GUIUtility.ScreenToGUIPoint(m_MousePosition) : m_MousePosition; }
            set { m_MousePosition = value; }
        }

        internal Vector2 screenMousePosition { get { return m_MousePosition; } }

        // Inside a pass, the pass's event; outside, a Layout event at the current mouse position.
        public static Event current
        {
            get { return GUIRunner.inPass && GUIRunner.currentEvent != null ? GUIRunner.currentEvent : GUIRunner.MakeEvent(EventType.Layout); }
        }

        // Layout and Repaint cannot be used (Unity refuses them too).
        public void Use()
        {
            if (type == EventType.Repaint || type == EventType.Layout) return;
            type = EventType.Used;
        }

        // As Unity: nothing but Layout/Repaint/Used for a disabled GUI; mouse events only for the
        // hot control while one is held.
        public EventType GetTypeForControl(int controlID)
        {
            if (!GUI.enabled)
                return type == EventType.Repaint || type == EventType.Layout || type == EventType.Used ? type : EventType.Ignore;
            int hot = GUIUtility.hotControl;
            if (hot == 0) return type;
            switch (type)
            {
                case EventType.MouseDown:
                case EventType.MouseUp:
                case EventType.MouseMove:
                case EventType.MouseDrag:
                    return hot == controlID ? type : EventType.Ignore;
            }
            return type;
        }

        public override string ToString()
        {
            return "Event:" + type + (keyCode != KeyCode.None ? " " + keyCode : "") + (character != '\0' ? " '" + character + "'" : "") + " " + m_MousePosition;
        }
    }
}
