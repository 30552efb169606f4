// Stand-in for UnityEngine.Random: a seedable generator; int Range excludes max, float Range includes it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        internal static void Seed(int seed) { s_rng = new System.Random(seed); }

        // Uniform in [0, 1], both ends included.
        public static float value { get { return s_rng.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max > min) return min + s_rng.Next(max - min);
            return max == min ? min : min - s_rng.Next(min - max);
        }
    }
}
