// The stand-in's own host-facing API (not Unity's): screen size and random seed.
namespace UnityEngine
{
    public static partial class Host
    {
        public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }
        public static void SeedRandom(int seed) { Random.Seed(seed); }
    }
}
