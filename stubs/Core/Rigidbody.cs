// Stand-in for the Unity engine's Rigidbody (plain integration of velocity and spin each fixed step; no gravity, no collisions).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public Vector3 angularVelocity = Vector3.zero;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        public float maxAngularVelocity = 7f;
        bool sleeping;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Velocity changes at once in this stub. Unity applies added forces during the next
        /// physics step, so velocity read straight after the call is still the old value.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); sleeping = false; }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); sleeping = false; }
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Force) return f * (Time.fixedDeltaTime / mass);
            if (mode == ForceMode.Acceleration) return f * Time.fixedDeltaTime;
            if (mode == ForceMode.Impulse) return f / mass;
            return f;
        }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        /// <summary>
        /// These move the body at once in this stub, while Unity carries out MovePosition and
        /// MoveRotation during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { position = p; }
        public void MoveRotation(Quaternion r) { rotation = r; }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping) return;
            velocity = Freeze(velocity * Math.Max(0f, 1f - drag * dt), 2);
            angularVelocity = Freeze(angularVelocity * Math.Max(0f, 1f - angularDrag * dt), 16);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.position = transform.position + velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
        }
        Vector3 Freeze(Vector3 v, int xFlag)
        {
            int c = (int)constraints;
            return new Vector3((c & xFlag) != 0 ? 0f : v.x, (c & (xFlag * 2)) != 0 ? 0f : v.y, (c & (xFlag * 4)) != 0 ? 0f : v.z);
        }
    }
}
