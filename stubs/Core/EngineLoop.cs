// Stand-in for the Unity engine's player loop: host hooks that run frames, messages, coroutines, invokes and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static bool editMode;
        public static event Action TweenUpdate;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<MonoBehaviour.InvokeEntry> invokes = new List<MonoBehaviour.InvokeEntry>();
        static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static Dictionary<ValueTuple<Type, string, int>, MethodInfo> methods = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
        static Dictionary<Type, bool> editModeTypes = new Dictionary<Type, bool>();
        static double fixedAccum;
        const int Updating = 0, Enabled = 1, Any = 2;

        /// <summary>
        /// Each call advances exactly 1/60 of a second of unscaled time however long it really
        /// took, unlike Unity, whose frame delta follows the real frame time.
        /// </summary>
        public static void Frame()
        {
            float dt = 1f / 60f;
            Time.frameCount++;
            Time.frameDelta = dt;
            Time.scaledDelta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.unscaledTimeD += dt;
            Time.timeD += Time.scaledDelta;
            Input.BeginFrame();
            RunStarts();
            fixedAccum += Time.scaledDelta;
            while (Time.fixedDeltaTime > 0f && fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { Broadcast("FixedUpdate", Updating); Physics.Step(Time.fixedDeltaTime); ResumeRoutines(1); }
                finally { Time.inFixedStep = false; }
            }
            Broadcast("Update", Updating);
            RunInvokes();
            ResumeRoutines(0);
            if (TweenUpdate != null) { try { TweenUpdate(); } catch (Exception ex) { Debug.LogException(ex); } }
            Broadcast("LateUpdate", Updating);
            ResumeRoutines(2);
            RunDestroys();
            Input.EndFrame();
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-3);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void SendGUI() { GUI.drawn.Clear(); Broadcast("OnGUI", Enabled); }
        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", Any, paused); }
        public static void SendApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", Any, focused); }
        /// <summary>
        /// Only OnApplicationQuit is sent and preferences saved, whereas Unity then also tears down
        /// every object, sending OnDisable and OnDestroy, which this stub does not do.
        /// </summary>
        public static void Quit() { Broadcast("OnApplicationQuit", Any); PlayerPrefs.Save(); }

        public static void MakeAsset(GameObject g)
        {
            g.assetRoot = true;
            if (g.transform.parent != null) g.transform.Detach();
            StopDeadRoutines();
        }

        // ---- messages ----

        static bool Allowed(Component c)
        {
            if (!editMode) return true;
            bool ok;
            Type t = c.GetType();
            if (!editModeTypes.TryGetValue(t, out ok))
                editModeTypes[t] = ok = t.GetCustomAttributes(typeof(ExecuteInEditMode), true).Length > 0;
            return ok;
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            ValueTuple<Type, string, int> key = new ValueTuple<Type, string, int>(type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
            methods[key] = found;
            return found;
        }

        // Calls a method by name on any component; false when it has none.
        internal static bool Call(Component c, string name, object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return false;
            object result = null;
            try { result = m.Invoke(c, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            MonoBehaviour mb = c as MonoBehaviour;
            if (result is IEnumerator && mb != null && !mb.destroyed && mb.go.activeInHierarchy) mb.StartCoroutine((IEnumerator)result);
            return true;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (c is MonoBehaviour && !c.destroyed && Allowed(c)) Call(c, name, args);
        }

        static void Broadcast(string name, int mode, params object[] args)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.IsAsset || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed || !g.activeInHierarchy) continue;
                    if (mode != Any && !mb.isEnabled) continue;
                    if (mode == Updating && !mb.started) continue;
                    Send(mb, name, args);
                }
            }
        }

        // Awake (once) and OnEnable for a component whose object is active.
        internal static void Wake(Component c)
        {
            if (c.go.IsAsset || !Allowed(c)) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            Behaviour b = c as Behaviour;
            if (b != null && b.isEnabled && !c.destroyed && c.go.activeInHierarchy) Send(c, "OnEnable");
        }

        // Sends activation messages through a hierarchy whose activeInHierarchy just changed.
        internal static void Activate(GameObject g, bool on)
        {
            if (g.IsAsset) return;
            if (on)
            {
                if (!g.activeInHierarchy) return;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && g.activeInHierarchy) Wake(c);
            }
            else
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.awoken && b.isEnabled && !b.destroyed) Send(b, "OnDisable");
                }
            foreach (Transform child in g.transform.children.ToArray()) if (child.gameObject.active) Activate(child.gameObject, on);
            if (!on) StopDeadRoutines();
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (GameObject g in objects.ToArray())
                {
                    if (g.destroyed || g.IsAsset || !g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || mb.started || mb.destroyed || !mb.isEnabled || !g.activeInHierarchy || !Allowed(mb)) continue;
                        if (!mb.awoken) Wake(mb);
                        mb.started = true;
                        progress = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        // ---- invokes, coroutines, destroy ----

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.go.activeInHierarchy && !mb.go.IsAsset; }

        static void RunInvokes()
        {
            foreach (MonoBehaviour.InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.timeD < e.at - 1e-5 || !Alive(e.owner)) continue;
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                Call(e.owner, e.method, new object[0]);
            }
        }

        static void ResumeRoutines(int phase)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Alive(c.owner)) { c.Stop(); continue; }
                if (c.Ready(phase)) c.Step();
            }
        }

        static void StopDeadRoutines()
        {
            foreach (Coroutine c in routines.ToArray()) if (!Alive(c.owner)) c.Stop();
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(o, Time.timeD + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> e in pendingDestroy.ToArray())
                if (Time.timeD >= e.Value - 1e-5) { pendingDestroy.Remove(e); DestroyNow(e.Key); }
        }

        static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform child in g.transform.children) Subtree(child.gameObject, all);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            Component comp = o as Component;
            if (g != null)
            {
                List<GameObject> all = new List<GameObject>();
                Subtree(g, all);
                if (!g.IsAsset)
                {
                    foreach (GameObject x in all)
                        if (x.activeInHierarchy)
                            foreach (Component c in x.components.ToArray())
                                if (c is Behaviour && c.awoken && ((Behaviour)c).isEnabled) Send(c, "OnDisable");
                    foreach (GameObject x in all)
                        foreach (Component c in x.components.ToArray()) if (c.awoken) Send(c, "OnDestroy");
                }
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) c.destroyed = true;
                }
                g.transform.Detach();
                objects.RemoveAll(x => x.destroyed);
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                Behaviour b = comp as Behaviour;
                if (b != null && b.awoken && b.isEnabled && b.go.activeInHierarchy) Send(b, "OnDisable");
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.go.components.Remove(comp);
                comp.destroyed = true;
            }
            else o.destroyed = true;
            StopDeadRoutines();
            invokes.RemoveAll(e => e.owner.destroyed);
        }
    }
}
