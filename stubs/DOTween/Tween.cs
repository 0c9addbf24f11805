// Stand-in for DOTween's Tween, Tweener and Sequence: timing, delays, eases, loops, callbacks and nesting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool active = true, playing = true, started, completed, isRelative, unscaled, autoKill = true;
        internal Sequence parent;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;

        internal Tween()
        {
            unscaled = DOTween.defaultTimeScaleIndependent;
            DOTween.tweens.Add(this);
        }

        internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal void Step(float dt)
        {
            if (!playing || completed) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + dt, true);
        }

        // Moves to pos (time after the delay, over all loops); fires callbacks when events is true.
        internal void Goto(float pos, bool events)
        {
            if (!started)
            {
                started = true;
                Startup();
                if (onStart != null && events) onStart();
            }
            float full = duration > 0f ? fullDuration : 0f;
            position = Math.Min(Math.Max(pos, 0f), full);
            int loop = 0;
            float t = duration;
            if (position < full)
            {
                loop = (int)(position / duration);
                t = position - loop * duration;
            }
            else if (loops > 0)
            {
                loop = loops - 1;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            if (back) t = duration - t;
            Apply(duration > 0f ? Evaluate(ease, t / duration) : 1f, loop, back);
            if (!events || !active) return;
            if (onUpdate != null) onUpdate();
            if (position >= full && !completed)
            {
                completed = true;
                if (onComplete != null) onComplete();
                if (autoKill && parent == null) Kill();
            }
        }

        internal virtual void Startup() { }

        internal abstract void Apply(float eased, int loop, bool back);

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0) Goto(fullDuration, true);
            if (!active) return;
            active = false;
            KillNested();
            if (onKill != null) onKill();
        }

        internal virtual void KillNested() { }

        public void Complete()
        {
            if (active && loops >= 0) Goto(fullDuration, true);
        }

        public void Restart(bool includeDelay = true)
        {
            if (!active) return;
            elapsedDelay = includeDelay ? 0f : delay;
            playing = true;
            Rewind();
        }

        internal virtual void Rewind()
        {
            position = 0f;
            completed = false;
        }

        public bool IsActive() { return active; }

        public bool IsPlaying() { return active && playing && !completed; }

        public float Duration(bool includeLoops = true) { return includeLoops ? fullDuration : duration; }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                // Every ease without its own case here is treated as linear in this stub,
                // including Unset, InOutBack, the Quart, Quint, Expo and Circ eases, InElastic,
                // InOutElastic, InBounce, InOutBounce and the Flash eases; DOTween gives each of
                // these its own curve, and for Unset it uses the default ease.
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener()
        {
            ease = Ease.OutQuad;
        }

        internal override void Startup() { startup(); }

        internal override void Apply(float eased, int loop, bool back) { apply(eased); }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public float end { get { return tween == null ? at : at + tween.fullDuration; } }
        }

        List<Item> items = new List<Item>();
        float lastPos = -1f, lastInsert;
        int curLoop;
        bool curBack;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
            duration = Math.Max(duration, item.end);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1;
            lastInsert = atPosition + t.delay;
            t.delay = t.elapsedDelay = 0f;
            Add(new Item { at = lastInsert, tween = t });
            return this;
        }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { at = atPosition, callback = callback });
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

        internal override void Apply(float eased, int loop, bool back)
        {
            float time = eased * duration;
            if (loop != curLoop)
            {
                if (!curBack) Run(duration);
                curLoop = loop;
                curBack = back;
                lastPos = -1f;
                foreach (Item item in items) if (item.tween != null) item.tween.completed = false;
            }
            if (back)
            {
                foreach (Item item in items) if (item.tween != null) item.tween.Goto(time - item.at, false);
                return;
            }
            Run(time);
        }

        void Run(float time)
        {
            foreach (Item item in items.ToArray())
            {
                if (!active) return;
                if (item.tween == null)
                {
                    if (lastPos < item.at && item.at <= time) item.callback();
                }
                else if (time >= item.at && lastPos < item.end && item.tween.active)
                {
                    item.tween.Goto(time - item.at, true);
                }
            }
            lastPos = time;
        }

        internal override void Rewind()
        {
            base.Rewind();
            curLoop = 0;
            curBack = false;
            lastPos = -1f;
            foreach (Item item in items) if (item.tween != null) item.tween.Rewind();
        }

        internal override void KillNested()
        {
            foreach (Item item in items) if (item.tween != null) item.tween.Kill();
        }
    }
}
