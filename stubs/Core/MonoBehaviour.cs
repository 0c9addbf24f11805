// Stand-in for the Unity engine's MonoBehaviour (coroutines and Invoke; messages are sent by EngineLoop).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float repeat; }

        public bool useGUILayout = true;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.routines.ToArray()) if (c.owner == this && c.root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.routines.ToArray()) if ((object)c.owner == this) c.Stop();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new InvokeEntry { owner = this, method = methodName, at = Time.timeD + time, repeat = repeatRate });
        }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(e => e.owner == this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(e => e.owner == this && e.method == methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Exists(e => e.owner == this && e.method == methodName); }
        public bool IsInvoking() { return EngineLoop.invokes.Exists(e => e.owner == this); }
    }
}
