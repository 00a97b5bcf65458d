// Stand-in for the Unity 4 engine: AudioClip (a blank placeholder sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0; } }
    }
}
