// Stand-in for UnityEngine.UI Text (plain text state, draws nothing).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        protected string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public FontStyle fontStyle = FontStyle.Normal;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public float lineSpacing = 1f;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
