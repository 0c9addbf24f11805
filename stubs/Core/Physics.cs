// Stand-in for the Unity engine's Physics (gravity value; each fixed step integrates bodies and sends trigger enter/exit by bounds overlap).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Only OnTriggerEnter and OnTriggerExit are sent in this stub. Unity also sends
        /// OnTriggerStay on each physics step while a pair overlaps, and OnCollision messages
        /// between solid colliders.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.destroyed || g.IsAsset || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Rigidbody) ((Rigidbody)c).Integrate(dt);
                    if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider a in colliders)
            {
                Rigidbody ra = a.attachedRigidbody;
                if (ra == null) continue;
                Bounds ba = a.bounds;
                foreach (Collider b in colliders)
                {
                    if (b == a || !(a.isTrigger || b.isTrigger) || b.attachedRigidbody == ra) continue;
                    bool bodyB = b.attachedRigidbody != null;
                    if (bodyB && b.GetInstanceID() < a.GetInstanceID()) continue;
                    if (!ba.Intersects(b.bounds)) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair)) Notify("OnTriggerEnter", a, b);
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
                if (!now.Contains(pair) && pair.Key && pair.Value && pair.Key.enabled && pair.Value.enabled
                    && pair.Key.gameObject.activeInHierarchy && pair.Value.gameObject.activeInHierarchy)
                    Notify("OnTriggerExit", pair.Key, pair.Value);
            touching = now;
        }

        static void Notify(string message, Collider a, Collider b)
        {
            foreach (Component c in b.gameObject.components.ToArray()) EngineLoop.Send(c, message, a);
            foreach (Component c in a.gameObject.components.ToArray()) EngineLoop.Send(c, message, b);
        }
    }
}
