// Stand-in for DOTween (DG.Tweening): the tween shortcuts the game calls. Each tween reads its start
// value on its first frame, moves to the target over its duration with Time.deltaTime (eased by
// OutQuad, or by the AnimationCurve given to SetEase), then calls OnComplete. The Unity stand-in's
// player loop runs the tweens once a frame; a tween whose target is destroyed is dropped silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static readonly System.Random shakeRandom = new System.Random(1);
        static bool registered;

        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> begin; // reads the start value, returns the setter for progress 0..1
        Action<float> apply;
        float elapsed;
        internal bool linear;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            if (!registered)
            {
                registered = true;
                PlayerLoop.AddUpdater(UpdateAll);
            }
            running.Add(this);
        }

        static void UpdateAll()
        {
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.Step())
                {
                    running.Remove(tween);
                }
            }
        }

        // One frame; false once the tween is over.
        bool Step()
        {
            if (target == null)
            {
                return false;
            }
            if (apply == null)
            {
                apply = begin();
            }
            elapsed += Time.deltaTime;
            float t = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
            apply(linear ? t : curve != null ? curve.Evaluate(t) : 1f - (1f - t) * (1f - t));
            if (t < 1f)
            {
                return true;
            }
            onComplete?.Invoke();
            return false;
        }

        internal static float Shake()
        {
            return (float)(shakeRandom.NextDouble() * 2 - 1);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        // The curve maps the time fraction to the progress.
        public static T SetEase<T>(this T tween, AnimationCurve curve) where T : Tween
        {
            tween.curve = curve;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return p => target.localPosition = Lerp(from, endValue, p);
            });
        }

        // Each Euler angle turns the short way round to its end value.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 delta = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
                return p => target.eulerAngles = Lerp(from, from + delta, p);
            });
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Lerp(from, new Vector3(endValue, endValue, endValue), p);
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.fillAmount;
                return p => target.fillAmount = from + (endValue - from) * p;
            });
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.fieldOfView;
                return p => target.fieldOfView = from + (endValue - from) * p;
            });
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90)
        {
            return target.transform.DOShakePosition(duration, strength, vibrato, randomness);
        }

        // Shakes the local position by a fading random offset each frame, then takes the offset off
        // again; the offset is added on top, so moves running meanwhile are kept.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            Tweener tween = new Tweener(target, duration, () =>
            {
                Vector3 offset = Vector3.zero;
                return p =>
                {
                    float s = p < 1f ? strength * (1f - p) : 0f;
                    Vector3 next = new Vector3(Tween.Shake() * s, Tween.Shake() * s, Tween.Shake() * s);
                    target.localPosition = target.localPosition - offset + next;
                    offset = next;
                };
            });
            tween.linear = true;
            return tween;
        }
    }
}
