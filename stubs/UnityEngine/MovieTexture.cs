// Stand-in for the Unity 4 engine: MovieTexture (a blank placeholder movie that plays for one second of game time).
namespace UnityEngine
{
    public class MovieTexture : Texture
    {
        float startedAt = float.NegativeInfinity;

        public bool loop { get; set; }
        public float duration { get { return 1; } }
        public AudioClip audioClip { get; } = new AudioClip();
        public bool isPlaying { get { return loop ? !float.IsNegativeInfinity(startedAt) : Time.time < startedAt + duration; } }

        public MovieTexture() { width = 64; height = 64; }

        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = float.NegativeInfinity; }
    }
}
