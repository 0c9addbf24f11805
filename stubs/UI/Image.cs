// Stand-in for UnityEngine.UI Image and RawImage (sprite/texture state, draws nothing).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        Sprite m_OverrideSprite;
        float m_FillAmount = 1f;
        public Type type = Type.Simple;
        public bool preserveAspect;

        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);


        public override void SetNativeSize()
        {
            // The full texture size is used whatever uvRect holds; Unity scales it by the uvRect
            // width and height.
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }
}
