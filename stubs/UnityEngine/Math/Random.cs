// Stand-in for UnityEngine's Random (Unity engine API): one System.Random that the host can seed.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        internal static void Seed(int seed) { rng = new System.Random(seed); }

        // Max excluded; min when the range is empty.
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }
    }
}
