// Stand-in for the Unity engine's RectTransform (anchors, pivot, size; no layout pass).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        Rect ParentRect() { RectTransform p = parentT as RectTransform; return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; }

        // Local position of the anchor reference point (anchors lerped by pivot) inside the parent's rect.
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            return new Vector2(pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                               pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPos.x - r.x, localPos.y - r.y); }
            set { Vector2 r = AnchorReference(); localPos = new Vector3(r.x + value.x, r.y + value.y, localPos.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPos.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPos = new Vector3(localPos.x, localPos.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect();
                float w = sizeDelta.x + pr.width * (anchorMax.x - anchorMin.x);
                float h = sizeDelta.y + pr.height * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
        {
            Rect pr = ParentRect();
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - pr.width * (anchorMax.x - anchorMin.x), sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size - pr.height * (anchorMax.y - anchorMin.y));
        }
        public enum Axis { Horizontal, Vertical }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            // Unity logs an error and returns when the array is null or shorter than four; this
            // stub throws instead.
            corners[0] = new Vector3(r.x, r.y, 0f);
            corners[1] = new Vector3(r.x, r.y + r.height, 0f);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            corners[3] = new Vector3(r.x + r.width, r.y, 0f);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal void CopyState(RectTransform s)
        {
            localPos = s.localPos; localRot = s.localRot; localScl = s.localScl;
            sizeDelta = s.sizeDelta; pivot = s.pivot; anchorMin = s.anchorMin; anchorMax = s.anchorMax;
        }
    }
}
