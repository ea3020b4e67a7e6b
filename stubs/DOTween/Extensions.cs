// Stand-in for DOTween's shortcuts and settings (DG.Tweening.ShortcutExtensions, TweenSettingsExtensions): what each tween changes on its target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Place(s.duration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Place(atPosition, t);
            return s;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            t.loops = tweenParams.loops;
            t.loopType = tweenParams.loopType;
            t.ease = tweenParams.ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return from + (to - from) * p;
        }

        /// <summary>
        /// Used by DOMove and DOScale; like DORotate and DOColor it ignores SetRelative, so the end
        /// value stays absolute, whereas DOTween takes it as an offset from the start value.
        /// </summary>
        static Tweener Vector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            return new Tweener(target, duration, Ease.OutQuad, tw => {
                Vector3 from = get();
                return p => set(Lerp(from, endValue, p));
            });
        }

        /// <summary>
        /// Here, as in DOMoveX and DOBlendableMoveBy, the snapping argument is ignored, whereas
        /// DOTween rounds the animated values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, Ease.OutQuad, tw => {
                float from = target.position.x;
                float to = tw.relative ? from + endValue : endValue;
                return p => target.position = new Vector3(from + (to - from) * p, target.position.y, target.position.z);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, Ease.OutQuad, tw => {
                Vector3 from = target.localEulerAngles;
                // Each angle takes the short way round.
                Vector3 to = from + new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
                return p => target.localEulerAngles = Lerp(from, to, p);
            });
        }

        static float Shortest(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            // Adds only its own change since the last frame, so other moves of the object go on.
            return new Tweener(target, duration, Ease.OutQuad, tw => {
                float last = 0;
                return p => { target.position = target.position + byValue * (p - last); last = p; };
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return new Tweener(target, duration, Ease.OutQuad, tw => {
                Color from = target.color;
                return p => target.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p);
            });
        }

        /// <summary>
        /// fadeOut is ignored by both shakes in this stub: they always shrink to nothing, whereas
        /// DOTween keeps full strength to the end when fadeOut is false.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, randomness, () => target.localEulerAngles, v => target.localEulerAngles = v, true);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, randomness, () => target.localScale, v => target.localScale = v, false);
        }

        // Swings between random points, each roughly opposite the last (within randomness degrees),
        // shrinking to nothing, and ends where it started.
        static Tweener Shake(Transform target, float duration, float strength, int vibrato, float randomness, Func<Vector3> get, Action<Vector3> set, bool zOnly)
        {
            return new Tweener(target, duration, Ease.Linear, tw => {
                Vector3 start = get();
                int n = Math.Max(2, (int)Math.Round(vibrato * duration));
                Vector3[] points = new Vector3[n + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                    float size = strength * (1 - (float)i / n);
                    float rad = angle * (float)Math.PI / 180;
                    points[i] = zOnly ? new Vector3(0, 0, size * (float)Math.Cos(rad)) : new Vector3(size * (float)Math.Cos(rad), size * (float)Math.Sin(rad), 0);
                }
                return p => {
                    int i = Math.Min((int)(p * n), n - 1);
                    set(start + Lerp(points[i], points[i + 1], p * n - i));
                };
            });
        }
    }
}
