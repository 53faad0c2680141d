// Stand-in for DOTween's shortcut extensions (DG.Tweening ShortcutExtensions and ShortcutExtensions46): tweens of Transform, RectTransform and CanvasGroup values.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Tweens the local scale to the given value.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                Vector3.LerpUnclamped, endValue, duration);
        }
    }

    public static class ShortcutExtensions46
    {
        /// <summary>Tweens the anchored position; snapping rounds it to whole units.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                Lerp(snapping), endValue, duration);
        }

        /// <summary>Tweens anchorMin; snapping rounds it to whole units.</summary>
        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchorMin, v => target.anchorMin = v,
                Lerp(snapping), endValue, duration);
        }

        /// <summary>Tweens anchorMax; snapping rounds it to whole units.</summary>
        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchorMax, v => target.anchorMax = v,
                Lerp(snapping), endValue, duration);
        }

        /// <summary>Tweens the group's alpha.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, v => target.alpha = v,
                (a, b, t) => a + (b - a) * t, endValue, duration);
        }

        private static System.Func<Vector2, Vector2, float, Vector2> Lerp(bool snapping)
        {
            if (!snapping)
            {
                return Vector2.LerpUnclamped;
            }
            return (a, b, t) =>
            {
                Vector2 v = Vector2.LerpUnclamped(a, b, t);
                return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
            };
        }
    }
}
