// Stand-in for DOTween's DOTween and DOVirtual entry points, delegates and enums (advanced by EngineLoop.TweenUpdate).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }


    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        // As in DOTween's settings (DOTweenSettings asset): new tweens ignore Time.timeScale when true.
        public static bool defaultTimeScaleIndependent = false;

        static DOTween()
        {
            EngineLoop.TweenUpdate += Update;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp, System.Func<T, T, T> add)
        {
            Tweener t = new Tweener();
            T from = default(T), to = endValue;
            t.duration = duration;
            t.startup = () => { from = getter(); to = t.isRelative ? add(from, endValue) : endValue; };
            t.apply = e => setter(lerp(from, to, e));
            return t;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }
    }
}
