// Stand-in for the Unity engine's Sprite (a texture region; plain state).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public Sprite() { }

        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }
}
