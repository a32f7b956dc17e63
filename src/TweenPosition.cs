/*
 * Moves the local position along the straight line from `from` to `to` as TweenBase drives t; t =
 * 0.5 sets the midpoint.
 */
using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Tweens the local position.
    /// </summary>
    public class TweenPosition : TweenBase
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Apply(float t)
        {
            transform.localPosition = from + (to - from) * t;
        }
    }
}
