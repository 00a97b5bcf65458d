// Stand-in for the Unity 4 engine: Shader (named only; nothing is rendered).
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
