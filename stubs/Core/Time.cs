// Stand-in for the Unity engine's Time (simulated clock advanced by EngineLoop.Frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static float frameDelta, scaledDelta;
        internal static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static int frameCount { get; internal set; }
        public static float time { get { return inFixedStep ? (float)fixedTimeD : (float)timeD; } }
        public static float fixedTime { get { return (float)fixedTimeD; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        /// <summary>
        /// There is no smoothing in this stub. Unity averages deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float unscaledDeltaTime { get { return frameDelta; } }
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
        /// <summary>
        /// This equals time in this stub, while Unity restarts it from zero when a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad { get { return (float)timeD; } }
    }
}
