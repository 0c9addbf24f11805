// Stand-in for the Unity engine's Screen (resolution set by the host, 1280x720 by default).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi = 320f;
        public static bool fullScreen = true;
        public static int sleepTimeout;

        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }
}
