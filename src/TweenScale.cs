/*
 * Sets the local scale between `from` (zero unless set) and `to` (one unless set) as TweenBase
 * drives t.
 */
using UnityEngine;

namespace Tween
{
    /// <summary>
    /// Tweens the local scale.
    /// </summary>
    public class TweenScale : TweenBase
    {
        public Vector3 from;
        public Vector3 to = Vector3.one;

        protected override void Apply(float t)
        {
            transform.localScale = from + (to - from) * t;
        }
    }
}
