using UnityEngine;
using UnityEngine.UI;

namespace Tween
{
    /// <summary>
    /// Tweens the colour of the Graphic (Text, Image) on the same object.
    /// </summary>
    public class TweenColor : TweenBase
    {
        public Color from = Color.white;
        public Color to = Color.white;
        private Graphic graphic;

        protected override void Apply(float t)
        {
            if (graphic == null)
            {
                graphic = GetComponent<Graphic>();
            }
            graphic.color = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }
}
