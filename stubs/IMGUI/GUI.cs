// Stand-in for the Unity engine's immediate-mode GUI (records what is drawn; buttons answer host clicks).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static Color backgroundColor = Color.white;
        public static bool enabled = true;
        public static int depth;

        // Host hook: texts of the labels, boxes and buttons drawn in the last OnGUI pass
        // (the engine loop clears it before each pass).
        public static List<string> drawn = new List<string>();
        static List<string> pending = new List<string>();
        static List<string> clicks = new List<string>();

        static GUISkin currentSkin;
        public static GUISkin skin
        {
            get { if (currentSkin == null) currentSkin = new GUISkin(); return currentSkin; }
            set { currentSkin = value; }
        }

        // Host hook: in the next OnGUI pass the first Button drawn with this text returns true.
        public static void Click(string text) { pending.Add(text); }

        static void Draw(string text)
        {
            if (drawn.Count == 0)
            {
                // First draw of a new pass: clicks queued since the last pass become live.
                clicks = pending;
                pending = new List<string>();
            }
            drawn.Add(text ?? "");
        }

        public static void Label(Rect position, string text) { Draw(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }
        public static void Box(Rect position, string text) { Draw(text); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw(text); }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw(text);
            int i = clicks.IndexOf(text ?? "");
            if (i < 0 || !enabled) return false;
            clicks.RemoveAt(i);
            return true;
        }
    }

    public static class GUIUtility
    {
        public static int hotControl;
        public static int keyboardControl;
    }
}
