// Stand-in for the Unity engine's LineRenderer and TrailRenderer (plain state, draws nothing).
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool useWorldSpace = true;

        public int numPositions { get { return positions.Length; } set { System.Array.Resize(ref positions, value); } }
        public int positionCount { get { return numPositions; } set { numPositions = value; } }
        public void SetVertexCount(int count) { numPositions = count; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool autodestruct;

        /// <summary>
        /// Does nothing here; Unity's Clear removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }
}
