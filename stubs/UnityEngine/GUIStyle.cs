// Stand-in for the Unity 4 engine: GUIStyle (a named look for controls; sizes text, draws nothing).
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
        // The plain metrics of the stand-in's font: 8 px a character, 20 px a line.
        internal const float CharWidth = 8f, LineHeight = 20f, MinWidth = 10f, MinHeight = 20f;

        string m_Name = "";
        RectOffset m_Margin = new RectOffset(0, 0, 0, 0);
        RectOffset m_Padding = new RectOffset(0, 0, 0, 0);
        RectOffset m_Overflow = new RectOffset(0, 0, 0, 0);

        public float fixedWidth;
        public float fixedHeight;

        public string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public RectOffset margin { get { return m_Margin; } set { m_Margin = value ?? new RectOffset(0, 0, 0, 0); } }
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(0, 0, 0, 0); } }
        public RectOffset overflow { get { return m_Overflow; } set { m_Overflow = value ?? new RectOffset(0, 0, 0, 0); } }

        static readonly GUIStyle s_None = new GUIStyle();
        public static GUIStyle none { get { return s_None; } }

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            m_Name = other.m_Name;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            margin = Copy(other.margin);
            padding = Copy(other.padding);
            overflow = Copy(other.overflow);
        }

        static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

        // As Unity: the current skin's style of that name (a new style of that name if the skin has none).
        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.FindStyle(str) ?? new GUIStyle { name = str };
        }

        /// <summary>
        /// Sizes text from the fixed metrics instead of the font that Unity measures with. For
        /// "ab\ncd" with no padding, the size is 2×8=16 wide and 2×20=40 high. A positive
        /// fixedWidth or fixedHeight replaces its axis.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content == null ? "" : content.text ?? "";
            Texture image = content == null ? null : content.image;
            float w = 0f, h = 0f;
            if (text.Length > 0)
            {
                string[] lines = text.Split('\n');
                foreach (string line in lines)
                    w = Math.Max(w, line.Length * CharWidth);
                h = lines.Length * LineHeight;
            }
            if (image != null)
            {
                w += image.width;
                h = Math.Max(h, image.height);
            }
            w = Math.Max(w + padding.horizontal, MinWidth);
            h = Math.Max(h + padding.vertical, MinHeight);
            if (fixedWidth > 0f) w = fixedWidth;
            if (fixedHeight > 0f) h = fixedHeight;
            return new Vector2(w, h);
        }

        // No word wrap: the height of the content's lines whatever the width.
        public float CalcHeight(GUIContent content, float width)
        {
            return CalcSize(content).y;
        }

        /// <summary>
        /// Only logs the call through GUI.Log, unlike Unity, which paints the style here; isHover,
        /// isActive and hasKeyboardFocus are ignored.
        /// </summary>
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
        {
            GUI.Log("Draw", position, content, this, on);
        }

        public override string ToString() { return "GUIStyle '" + m_Name + "'"; }
    }
}
