// Stand-in for the Unity engine's Light (plain state, lights nothing).
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
    }
}
