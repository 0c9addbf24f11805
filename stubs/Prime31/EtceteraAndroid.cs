// Stand-in for Prime31's EtceteraAndroid (only the review prompt, which is printed).
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isTest)
        {
            Debug.Log("EtceteraAndroid.askForReview(" + launchesUntilPrompt + ", " + hoursUntilFirstPrompt + ", " + hoursBetweenPrompts + ", \"" + title + "\", \"" + message + "\", " + isTest + ")");
        }
    }
}
