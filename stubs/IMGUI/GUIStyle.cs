// Stand-in for the Unity engine's GUIStyle, GUIStyleState, GUISkin, TextAnchor and FontStyle (plain state).
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        /// <summary>
        /// Each read here builds a new style, whereas Unity hands back one shared instance.
        /// </summary>
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = Make("label", TextAnchor.UpperLeft);
        public GUIStyle button = Make("button", TextAnchor.MiddleCenter);
        public GUIStyle box = Make("box", TextAnchor.UpperCenter);

        public GUISkin() { }

        static GUIStyle Make(string name, TextAnchor alignment)
        {
            GUIStyle s = new GUIStyle();
            s.name = name;
            s.alignment = alignment;
            s.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
            return s;
        }

        // The skin's own style object (changes to it stick); an unknown name logs and gives GUIStyle.none.
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }

        /// <summary>
        /// Only label, button and box are known here, so any other built-in style name, such as
        /// textField, gives null where a Unity skin would find it.
        /// </summary>
        public GUIStyle FindStyle(string styleName)
        {
            string n = (styleName ?? "").ToLowerInvariant();
            if (n == "label") return label;
            if (n == "button") return button;
            if (n == "box") return box;
            return null;
        }
    }
}
