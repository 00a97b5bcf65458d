// Stand-in for the Unity 4 engine: Random (the engine's random numbers, one seeded generator).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();
        static int currentSeed;

        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; generator = new System.Random(value); }
        }

        // 0..1, both ends included.
        public static float value { get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); } }

        // min included, max excluded; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
