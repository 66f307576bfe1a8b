// Stand-in for DG.Tweening.Ease (DOTween, a tweening library): the eases the game uses, as functions of the
// normalized time (Penner's equations). Written for this project.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear = 1, OutSine = 3, OutQuad = 6, InOutQuad = 7, InOutCubic = 10, InExpo = 17, OutBounce = 30, OutFlash = 34
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutBounce: return OutBounce(t);
                // One flash: rises fast and settles on the end value (as OutQuad).
                case Ease.OutFlash: return -t * (t - 2f);
                default: return -t * (t - 2f);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
