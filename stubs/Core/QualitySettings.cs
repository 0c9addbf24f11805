// Stand-in for the Unity engine's QualitySettings (plain values).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static int antiAliasing;
    }
}
