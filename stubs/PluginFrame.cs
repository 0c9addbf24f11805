// Stand-in helper for the device plug-ins: their answers arrive on the next frame, as callbacks from Java would.
using System;
using UnityEngine;

internal static class PluginFrame
{
    internal static void Next(Action action)
    {
        Action once = null;
        once = () =>
        {
            EngineLoop.TweenUpdate -= once;
            action();
        };
        EngineLoop.TweenUpdate += once;
    }
}
