// Stand-in for UnityEngine's Screen (Unity engine API): size set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }
}
