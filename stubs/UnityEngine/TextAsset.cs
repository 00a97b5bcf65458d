// Stand-in for the Unity 4 engine: TextAsset (a text resource).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
