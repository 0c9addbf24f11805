// Stand-in for the Unity engine's GameObject (components, activation, tags, Find, primitives).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool assetRoot;
        RectTransform tr;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, which gives a plain Transform
            // unless a UI component asks for a RectTransform.
            tr = new RectTransform();
            tr.go = this;
            components.Add(tr);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return assetRoot || (tr.parent != null && tr.parent.gameObject.IsAsset); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) EngineLoop.Activate(this, !was);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T) return (T)(object)c; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in components) if (c is T) l.Add((T)(object)c); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (c is T) l.Add((T)(object)c);
            foreach (Transform child in g.tr.children) Collect(child.gameObject, includeInactive, l);
        }
        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose parameterless
        /// GetComponentInParent only returns a component on an active object.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// The options are ignored, so a message nobody receives passes silently, whereas Unity
        /// logs an error for RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (!EngineLoop.Call(c, methodName, value == null ? new object[0] : new object[] { value }) && value == null)
                    EngineLoop.Call(c, methodName, new object[] { null });
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in EngineLoop.objects)
            {
                if (g.IsAsset || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.tr;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--) { t = t.parent; if (t == null || t.name != parts[i]) break; }
                if (i >= 0 && parts[i] != "") continue;
                if (i == 0 && t.parent != null) continue;
                return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in EngineLoop.objects) if (!g.IsAsset && g.activeInHierarchy && g.tag == tag) return g;
            return null;
        }

        /// <summary>
        /// Capsule and Cylinder get a BoxCollider here and the MeshFilter gets no mesh, unlike
        /// Unity, which gives both a CapsuleCollider and each primitive a built-in mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Quad || type == PrimitiveType.Plane) g.AddComponent<MeshCollider>();
            else g.AddComponent<BoxCollider>();
            return g;
        }
    }
}
