// Stand-in for DOTween (DG.Tweening, not available here): tween settings, controls and the DO shortcuts the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Kill(complete); }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = true; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static float Duration(this Tween t, bool includeLoops = true) => t.FullDuration(includeLoops);
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

        static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.position, k => target.position = Snap(Lerp(from, endValue, k), snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localPosition, k => target.localPosition = Snap(Lerp(from, endValue, k), snapping));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.localPosition.y, k =>
            {
                Vector3 p = target.localPosition;
                float y = from + (endValue - from) * k;
                target.localPosition = new Vector3(p.x, snapping ? (float)Math.Round(y) : y, p.z);
            });
        }

        /// <summary>Moves through the waypoints (starting where the object is), straight or along a Catmull-Rom curve.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // Unlike DOTween, this stub ignores resolution and pathMode.
            List<Vector3> pts = null;
            return new Tweener(target, duration, () =>
            {
                pts = new List<Vector3> { target.position };
                pts.AddRange(path);
            }, k => target.position = PointOnPath(pts, k, pathType));
        }

        /// <summary>
        /// Time is split evenly between segments whatever their lengths, unlike DOTween, which
        /// moves along a path at constant speed. For example, with 3 points and k 0.75, f is 1.5, i
        /// is 1 and u is 0.5, halfway along the second segment; k 1 gives f 2, i clamped to 1 and u
        /// 1, the last point. CatmullRom repeats an end point as its missing neighbour.
        /// </summary>
        static Vector3 PointOnPath(List<Vector3> pts, float k, PathType type)
        {
            int segs = pts.Count - 1;
            if (segs <= 0) return pts[0];
            float f = k * segs;
            int i = Math.Min((int)f, segs - 1);
            float u = f - i;
            Vector3 p1 = pts[i], p2 = pts[i + 1];
            if (type == PathType.Linear) return Lerp(p1, p2, u);
            Vector3 p0 = i > 0 ? pts[i - 1] : p1, p3 = i + 2 < pts.Count ? pts[i + 2] : p2;
            float u2 = u * u, u3 = u2 * u;
            return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class ShortcutExtensions46
    {
        static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.color.a, k => target.color = WithAlpha(target.color, from + (endValue - from) * k));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.alpha, k => target.alpha = from + (endValue - from) * k);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default(Color);
            return new Tweener(target, duration, () => from = target.color, k => target.color = new Color(
                from.r + (endValue.r - from.r) * k, from.g + (endValue.g - from.g) * k,
                from.b + (endValue.b - from.b) * k, from.a + (endValue.a - from.a) * k));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            if (endValue > 1) endValue = 1; else if (endValue < 0) endValue = 0;
            return new Tweener(target, duration, () => from = target.fillAmount, k => target.fillAmount = from + (endValue - from) * k);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, duration, () => from = target.sizeDelta, k =>
            {
                float x = from.x + (endValue.x - from.x) * k, y = from.y + (endValue.y - from.y) * k;
                target.sizeDelta = snapping ? new Vector2((float)Math.Round(x), (float)Math.Round(y)) : new Vector2(x, y);
            });
        }
    }
}
