// Stand-in for DOTween's shortcut extensions on Transform, RectTransform, UI Graphic, CanvasGroup, Material and Camera (target = the object tweened).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(object target, DOGetter<float> g, DOSetter<float> s, float end, float d)
        {
            return DOTween.To(g, s, end, d).SetTarget(target);
        }

        static Tweener V2(object target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d)
        {
            return DOTween.Make(g, s, end, d, Vector2.LerpUnclamped, (a, b) => a + b).SetTarget(target);
        }

        static Tweener V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
        {
            return DOTween.Make(g, s, end, d, Vector3.LerpUnclamped, (a, b) => a + b).SetTarget(target);
        }

        static Tweener C(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float d)
        {
            return DOTween.Make(g, s, end, d, Color.LerpUnclamped, (a, b) => a + b).SetTarget(target);
        }

        static Tweener Angles(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, RotateMode mode)
        {
            return DOTween.Make(g, s, end, d, (a, b, e) => mode != RotateMode.Fast ? Vector3.LerpUnclamped(a, b, e) :
                new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x) * e, a.y + Mathf.DeltaAngle(a.y, b.y) * e, a.z + Mathf.DeltaAngle(a.z, b.z) * e),
                (a, b) => a + b).SetTarget(target);
        }

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, () => t.position, x => t.position = x, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, () => t.localPosition, x => t.localPosition = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localScale, x => t.localScale = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Angles(t, () => t.eulerAngles, x => t.eulerAngles = x, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Angles(t, () => t.localEulerAngles, x => t.localEulerAngles = x, endValue, duration, mode);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return DOTween.Make(() => t.localScale, x => t.localScale = x, punch, duration,
                (a, p, e) => a + p * (Mathf.Sin(e * vibrato * Mathf.PI) * (1f - e)), (a, b) => b).SetTarget(t).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(t, () => t.anchoredPosition, x => t.anchoredPosition = x, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(t, () => t.sizeDelta, x => t.sizeDelta = x, endValue, duration);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return C(g, () => g.color, x => g.color = x, endValue, duration);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return F(g, () => g.color.a, x => g.color = WithAlpha(g.color, x), endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup c, float endValue, float duration)
        {
            return F(c, () => c.alpha, x => c.alpha = x, endValue, duration);
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return C(m, () => m.color, x => m.color = x, endValue, duration);
        }

        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return F(m, () => m.color.a, x => m.color = WithAlpha(m.color, x), endValue, duration);
        }

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration)
        {
            return F(c, () => c.fieldOfView, x => c.fieldOfView = x, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
