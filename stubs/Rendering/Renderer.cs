// Stand-in for the Unity engine's Renderer and MeshRenderer (plain state, draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material mat;

        // Like Unity: the first read of material clones the shared material for this renderer.
        public Material material
        {
            get
            {
                if (mat == null || mat.owner != this)
                {
                    mat = mat == null ? new Material(Shader.Find("Standard")) : new Material(mat);
                    mat.owner = this;
                }
                return mat;
            }
            set { mat = value; if (value != null) value.owner = this; }
        }
        public Material sharedMaterial { get { return mat; } set { mat = value; } }
        public Material[] materials { get { return new Material[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return mat == null ? new Material[0] : new Material[] { mat }; } set { mat = value.Length > 0 ? value[0] : null; } }

        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer
    {
    }
}
