// Stand-in for the Unity engine's Bounds (axis-aligned box).
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
        public void Encapsulate(Vector3 p)
        {
            Vector3 a = min, b = max;
            SetMinMax(new Vector3(System.Math.Min(a.x, p.x), System.Math.Min(a.y, p.y), System.Math.Min(a.z, p.z)),
                      new Vector3(System.Math.Max(b.x, p.x), System.Math.Max(b.y, p.y), System.Math.Max(b.z, p.z)));
        }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) { extents += Vector3.one * (amount * 0.5f); }
        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }
}
