// Stand-in for the Unity engine's TextAsset (text file contents).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string content = "";
        internal byte[] data = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { content = text; data = System.Text.Encoding.UTF8.GetBytes(text); }

        public string text { get { return content; } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return content; }
    }
}
