// Stand-in for the Unity 4 engine: GUISkin (the set of styles the GUI controls use).
using System;

namespace UnityEngine
{
    public class GUISkin : Object
    {
        /// <summary>
        /// Only six built-in styles exist here; Unity's skin also has styles such as textArea,
        /// scrollView, sliders and scrollbars, which FindStyle here never returns.
        /// </summary>
        GUIStyle m_Window, m_Button, m_Toggle, m_Label, m_Box, m_TextField;
        GUIStyle[] m_CustomStyles;

        public GUISkin()
        {
            name = "GUISkin";
            m_Window = new GUIStyle { name = "window" };
            m_Button = new GUIStyle { name = "button" };
            m_Toggle = new GUIStyle { name = "toggle" };
            m_Label = new GUIStyle { name = "label" };
            m_Box = new GUIStyle { name = "box" };
            m_TextField = new GUIStyle { name = "textfield" };
            m_CustomStyles = new GUIStyle[8];
            for (int i = 0; i < m_CustomStyles.Length; i++)
                m_CustomStyles[i] = new GUIStyle { name = "custom" + i };
        }

        public GUIStyle window { get { return m_Window; } set { m_Window = value ?? new GUIStyle(); } }
        public GUIStyle button { get { return m_Button; } set { m_Button = value ?? new GUIStyle(); } }
        public GUIStyle toggle { get { return m_Toggle; } set { m_Toggle = value ?? new GUIStyle(); } }
        public GUIStyle label { get { return m_Label; } set { m_Label = value ?? new GUIStyle(); } }
        public GUIStyle box { get { return m_Box; } set { m_Box = value ?? new GUIStyle(); } }
        public GUIStyle textField { get { return m_TextField; } set { m_TextField = value ?? new GUIStyle(); } }
        public GUIStyle[] customStyles { get { return m_CustomStyles; } set { m_CustomStyles = value ?? new GUIStyle[0]; } }

        // By name, ignoring case as Unity does: the built-in styles, then the custom ones; null if none.
        public GUIStyle FindStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName)) return null;
            foreach (GUIStyle s in new[] { m_Window, m_Button, m_Toggle, m_Label, m_Box, m_TextField })
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            foreach (GUIStyle s in m_CustomStyles)
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
    }
}
