// Stand-in for the Unity 4 engine: GUIContent (the text, image and tooltip a control shows).
namespace UnityEngine
{
    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        static readonly GUIContent s_None = new GUIContent();
        public static GUIContent none { get { return s_None; } }

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }

        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text ?? "";
            this.image = image;
            this.tooltip = tooltip ?? "";
        }

        public GUIContent(GUIContent src)
        {
            if (src == null) return;
            text = src.text;
            image = src.image;
            tooltip = src.tooltip;
        }

        /// <summary>
        /// Returns a new object on every call, while Unity's internal Temp refills one shared
        /// static instance and returns it.
        /// </summary>
        internal static GUIContent Temp(string t) { return new GUIContent(t); }
        internal static GUIContent Temp(Texture i) { return new GUIContent(i); }
    }
}
