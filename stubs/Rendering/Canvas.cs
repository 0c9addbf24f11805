// Stand-in for the Unity engine's Canvas, CanvasGroup and CanvasRenderer (plain UI render state).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        Color color = Color.white;
        public bool cull;

        public void SetAlpha(float alpha) { this.alpha = alpha; }
        public float GetAlpha() { return alpha; }
        public void SetColor(Color color) { this.color = color; }
        public Color GetColor() { return color; }
        /// <summary>
        /// Unity's Clear drops the renderer's cached vertices; this stub keeps none, so the call
        /// changes nothing.
        /// </summary>
        public void Clear() { }
    }
}
