// Stand-in for UnityEngine.UI ScrollRect (normalized positions move the content; no dragging or inertia).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float elasticity = 0.1f;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        // Content and view extents along one axis, in the view's local space (content a child of the view).
        void Extents(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect v = viewRect.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin;
            viewSize = axis == 0 ? v.width : v.height;
            Rect c = content.rect;
            float scale = axis == 0 ? content.localScale.x : content.localScale.y;
            contentSize = (axis == 0 ? c.width : c.height) * scale;
            contentMin = (axis == 0 ? content.localPosition.x + c.xMin * scale : content.localPosition.y + c.yMin * scale);
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            float viewMin, viewSize, contentMin, contentSize;
            Extents(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            float viewMin, viewSize, contentMin, contentSize;
            Extents(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float delta = viewMin - value * (contentSize - viewSize) - contentMin;
            if (Mathf.Abs(delta) < 0.001f) return;
            Vector3 p = content.localPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            content.localPosition = p;
            // The event fires at once, inside the setter. Unity's ScrollRect raises onValueChanged
            // from LateUpdate after the bounds move, so here listeners run before the setter
            // returns.
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        public void StopMovement() { velocity = Vector2.zero; }
    }
}
