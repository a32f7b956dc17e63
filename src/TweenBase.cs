using System;
using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Drives a value from `from` (0) to `to` (1) over duration after delay, frame by frame, through
    /// AnimationCurve when one is set.
    /// </summary>
    public abstract class TweenBase : MonoBehaviour
    {
        public int TriggerGroup;
        public float duration = 1f;
        public float delay;
        public AnimationCurve AnimationCurve;
        public bool PlayOnEnable;

        private float factor;
        private int direction;
        private float waitTime;
        private Action onFinished;

        public void PlayForward()
        {
            Play(1, null);
        }

        /// <summary>
        /// Plays from where it stands back to `from`, then calls onFinished.
        /// </summary>
        public void PlayBackwards(Action onFinished)
        {
            Play(-1, onFinished);
        }

        /// <summary>
        /// Back to `from`, stopped.
        /// </summary>
        public void OnReset()
        {
            direction = 0;
            onFinished = null;
            factor = 0;
            Apply(Sample(0));
        }

        private void Play(int dir, Action finished)
        {
            direction = dir;
            waitTime = delay;
            onFinished = finished;
        }

        private void OnEnable()
        {
            if (PlayOnEnable)
            {
                OnReset();
                PlayForward();
            }
        }

        private void Update()
        {
            if (direction == 0)
            {
                return;
            }
            float dt = Time.deltaTime;
            if (waitTime > 0)
            {
                waitTime -= dt;
                if (waitTime > 0)
                {
                    return;
                }
                dt = -waitTime;
            }
            factor = duration > 0 ? Mathf.Clamp01(factor + direction * dt / duration) : (direction > 0 ? 1 : 0);
            Apply(Sample(factor));
            if (factor == (direction > 0 ? 1 : 0))
            {
                direction = 0;
                Action finished = onFinished;
                onFinished = null;
                if (finished != null)
                {
                    finished();
                }
            }
        }

        private float Sample(float t)
        {
            return AnimationCurve != null ? AnimationCurve.Evaluate(t) : t;
        }

        /// <summary>
        /// Sets the target to from + (to - from) * t.
        /// </summary>
        protected abstract void Apply(float t);
    }
}
