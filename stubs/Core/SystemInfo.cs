// Stand-in for the Unity engine's SystemInfo (fixed device facts).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = "standin-device-0001";
        public static string deviceModel = "StandIn Phone";
        public static string operatingSystem = "Android OS 6.0 / API-23";
    }
}
