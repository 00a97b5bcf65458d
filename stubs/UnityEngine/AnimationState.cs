// Stand-in for the Unity 4 engine: AnimationState (one clip's time, speed, weight and wrap mode in an Animation).
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal readonly AnimationClip clip;

        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float length { get { return clip.length; } }
        public string name { get { return clip.name; } }

        public float normalizedTime
        {
            get { return clip.length > 0 ? time / clip.length : 0; }
            set { time = value * clip.length; }
        }
    }
}
