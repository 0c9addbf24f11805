// Stand-in for the Unity engine's coroutine types: YieldInstruction, Coroutine, WaitForSeconds(Realtime), WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation, ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation counts as done once the frame count has passed the frame it was created in,
        /// and progress jumps from 0 to 1 with allowSceneActivation ignored, whereas Unity keeps
        /// progress at 0.9 and isDone false while that flag is off.
        /// </summary>
        int frame = Time.frameCount;
        public bool allowSceneActivation = true;
        public int priority;
        public bool isDone { get { return Time.frameCount > frame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int yieldFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal void Stop() { done = true; EngineLoop.routines.Remove(this); }

        // phase: 0 = after Update, 1 = after a fixed step, 2 = end of frame
        internal bool Ready(int phase)
        {
            object w = waitingFor;
            if (w is WaitForEndOfFrame) return phase == 2;
            if (w is WaitForFixedUpdate) return phase == 1;
            if (phase != 0) return false;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (Time.frameCount <= yieldFrame) return false;
            if (w is WaitForSeconds) return Time.timeD >= until - 1e-5;
            if (w is WaitForSecondsRealtime) return Time.unscaledTimeD >= until - 1e-5;
            return true;
        }

        internal void Step()
        {
            while (!done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = stack.Peek().Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                waitingFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) until = Time.timeD + ((WaitForSeconds)y).seconds;
                if (y is WaitForSecondsRealtime) until = Time.unscaledTimeD + ((WaitForSecondsRealtime)y).seconds;
                return;
            }
        }
    }
}
