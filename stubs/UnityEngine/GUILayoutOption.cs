// Stand-in for the Unity 4 engine: GUILayoutOption (a size hint passed to a GUILayout control).
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { Width, Height, MinWidth, MaxWidth, MinHeight, MaxHeight, ExpandWidth, ExpandHeight }

        internal readonly Kind kind;
        internal readonly float value;

        internal GUILayoutOption(Kind kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }

        public override string ToString() { return kind + "(" + value + ")"; }
    }
}
