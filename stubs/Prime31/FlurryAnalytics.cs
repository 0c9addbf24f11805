// Stand-in for Prime31's Flurry Analytics plug-in: each call prints what it gets with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("Flurry startSession " + apiKey + " " + enableCrashReporting);
        }

        public static void logEvent(string eventName, bool isTimed)
        {
            Debug.Log("Flurry logEvent " + eventName + (isTimed ? " (timed)" : ""));
        }

        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
        {
            Debug.Log("Flurry logEvent " + eventName + (isTimed ? " (timed) " : " ") + Format(parameters));
        }

        public static void endTimedEvent(string eventName)
        {
            Debug.Log("Flurry endTimedEvent " + eventName);
        }

        public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            Debug.Log("Flurry endTimedEvent " + eventName + " " + Format(parameters));
        }

        static string Format(Dictionary<string, string> parameters)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> p in parameters) parts.Add(p.Key + "=" + p.Value);
            return "{" + string.Join(", ", parts.ToArray()) + "}";
        }
    }
}
