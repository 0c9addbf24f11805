// Stand-in for the Unity engine's Mesh and MeshFilter (plain geometry data, no rendering).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;

        public Mesh() { }

        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
