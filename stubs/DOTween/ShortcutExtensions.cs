// Stand-in for DOTween's shortcut extensions on Transform, RectTransform, UI Graphic, CanvasGroup and Material (target = the object tweened).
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

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, so positions are never rounded; in
        /// DOTween, true snaps each tweened value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(t, () => t.position, x => t.position = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localScale, x => t.localScale = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// As with DOMove, snapping is ignored here; DOTween rounds the anchored position to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(t, () => t.anchoredPosition, x => t.anchoredPosition = x, endValue, duration);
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

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
