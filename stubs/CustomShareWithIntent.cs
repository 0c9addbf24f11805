// Stand-in for the game's Android share-intent bridge (CustomShareWithIntent): prints the share; SocialManager reports it done itself.
using System.IO;
using UnityEngine;

public static class CustomShareWithIntent
{
    // A phone with both apps installed, so the share jobs run; the host may turn them off.
    public static bool isFacebookInstalled = true;
    public static bool isTwitterInstalled = true;

    public static void ShareToFacebook(string message, string link, string imagePath)
    {
        Share("Facebook", message, link, imagePath);
    }

    public static void ShareToTwitter(string message, string link, string imagePath)
    {
        Share("Twitter", message, link, imagePath);
    }

    public static void ShareToOther(string message, string link, string imagePath)
    {
        Share("Other", message, link, imagePath);
    }

    static void Share(string target, string message, string link, string imagePath)
    {
        Debug.Log("Share to " + target + ": \"" + message + "\" " + link + " image: " + (imagePath == null ? "none" :
            imagePath + (File.Exists(imagePath) ? " (exists)" : " (missing)")));
    }
}
