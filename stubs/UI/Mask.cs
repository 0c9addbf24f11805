// Stand-in for UnityEngine.UI Mask, Shadow and Outline (plain settings, no mesh effects).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        public bool useGraphicAlpha = true;
    }

    public class Outline : Shadow
    {
    }
}
