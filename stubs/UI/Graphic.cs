// Stand-in for UnityEngine.UI Graphic and MaskableGraphic (colour and alpha state, draws nothing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        protected Color m_Color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParentCanvas(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                if (r == null) r = gameObject.AddComponent<CanvasRenderer>();
                return r;
            }
        }

        Canvas GetComponentInParentCanvas()
        {
            // Disabled canvases count here; Unity's Graphic.canvas skips any that are not active
            // and enabled.
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        // No animation: the target is applied at once.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            // Alpha is set even when useAlpha is false, which Unity would leave alone.
            canvasRenderer.SetColor(targetColor);
        }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }
}
