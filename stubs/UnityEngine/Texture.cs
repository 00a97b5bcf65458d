// Stand-in for the Unity 4 engine: Texture (an image's size; no pixels are drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
