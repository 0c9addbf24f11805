// Stand-in for the Unity engine's colliders: Collider, BoxCollider, SphereCollider, MeshCollider (bounds only, used for trigger overlaps).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return BoxBounds(LocalCenter, LocalSize); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        // World axis-aligned box around the eight transformed corners of a local box.
        internal Bounds BoxBounds(Vector3 c, Vector3 s)
        {
            Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(c + new Vector3(((i & 1) - 0.5f) * s.x, (((i >> 1) & 1) - 0.5f) * s.y, (((i >> 2) & 1) - 0.5f) * s.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
    }

    /// <summary>
    /// Since nothing here is overridden, its bounds are a unit box around the transform no matter
    /// what sharedMesh holds, unlike Unity, which takes them from the mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }
}
