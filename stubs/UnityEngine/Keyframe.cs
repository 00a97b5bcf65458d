// Stand-in for the Unity 4 engine: Keyframe (a time and value on an AnimationCurve).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
