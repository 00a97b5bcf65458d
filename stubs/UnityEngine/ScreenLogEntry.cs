// Stand-in for the Unity 4 engine: ScreenLogEntry (one thing the last Repaint pass drew; the stand-in's screen).
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public class ScreenLogEntry
    {
        public string kind = "";
        public string text = "";
        public string tooltip = "";
        public string style = "";
        // The name GUI.SetNextControlName gave the control.
        public string name = "";
        // Absolute, in GUI coordinates (y down from the top of the screen).
        public Rect rect;
        public bool on;
        public bool enabled = true;
        public string image;

        internal bool IsControl
        {
            get
            {
                switch (kind)
                {
                    case "Button": case "Toggle": case "TextField": case "PasswordField": case "SelectionGrid item": case "Draw":
                        return true;
                }
                return false;
            }
        }

        // e.g. Button "START" [startButton] (10,20,100,30), TextField "ada" [textfield] name=textUsername (...)
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(kind);
            if (text.Length > 0) sb.Append(" \"").Append(text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
            if (style.Length > 0) sb.Append(" [").Append(style).Append(']');
            if (name.Length > 0) sb.Append(" name=").Append(name);
            sb.Append(" (").Append(N(rect.x)).Append(',').Append(N(rect.y)).Append(',').Append(N(rect.width)).Append(',').Append(N(rect.height)).Append(')');
            if (image != null) sb.Append(" image=\"").Append(image).Append('"');
            if (tooltip.Length > 0) sb.Append(" tooltip=\"").Append(tooltip).Append('"');
            if (on) sb.Append(kind == "TextField" || kind == "PasswordField" ? " focused" : " on");
            if (!enabled) sb.Append(" disabled");
            return sb.ToString();
        }

        static string N(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
    }
}
