// Stand-in for the Unity 4 engine: AudioListener (the global volume).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
